/*
 * Runs a coroutine from code without a MonoBehaviour of its own: each call makes a new GameObject
 * named "Coroutiner", adds a CoroutinerInstance and hands it the enumerator.
 */
using System.Collections;
using UnityEngine;

public class Coroutiner {

    public static Coroutine StartCoroutine(IEnumerator iterationResult) {
        GameObject CoroutineObject = new GameObject("Coroutiner");
        CoroutinerInstance instance = CoroutineObject.AddComponent (typeof(CoroutinerInstance)) as CoroutinerInstance;
        return instance.ProcessWork(iterationResult);
    }
}
