/*
 * Runs a coroutine on a host object that survives scene loads, then destroys that host's
 * GameObject once the work finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoroutinerInstance : MonoBehaviour {
	
    private void Awake()
    {
        DontDestroyOnLoad(this);
    }
 
    public Coroutine ProcessWork(IEnumerator iterationResult)
    {
        return StartCoroutine(DestroyWhenComplete(iterationResult));
    }
 
    public IEnumerator DestroyWhenComplete(IEnumerator iterationResult)
    {
        // Waiting here holds back the Destroy below until the passed coroutine has run to its end.
        yield return StartCoroutine(iterationResult);
        Destroy(gameObject);
    }
	
}
