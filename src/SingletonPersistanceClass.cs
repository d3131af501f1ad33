/*
 * Makes sure one object per tag exists for five tags when this component wakes, creating it from
 * the matching prefab only when no active object with that tag is found. Repeat runs make
 * duplicates unless each prefab carries its own tag.
 */
using UnityEngine;

public class SingletonPersistanceClass : MonoBehaviour
{
    /// <summary>
    /// Prefabs created when their tag is missing, paired by order with the five checks.
    /// </summary>
    public GameObject soundManagerInstance;
    public GameObject scoreManagerInstance;
    public GameObject admobManagerInstance;
    public GameObject firebaseManagerInstance;
    public GameObject multiplayerManagerInstance;
    
    /// <summary>
    /// Running in Awake lets other objects' Start methods find the created managers.
    /// </summary>
    void Awake()
    {
        // Returns null when no active object has the tag.
        GameObject audio = GameObject.FindGameObjectWithTag("sound");
        if (audio == null)
        {
            Instantiate(soundManagerInstance);
        }

        GameObject score = GameObject.FindGameObjectWithTag("score");
        if (score == null)
        {
            Instantiate(scoreManagerInstance);
        }

        GameObject admob = GameObject.FindGameObjectWithTag("admob");
        if (admob == null)
        {
            Instantiate(admobManagerInstance);
        }
        
        GameObject firebase = GameObject.FindGameObjectWithTag("firebase");
        if (firebase == null)
        {
            Instantiate(firebaseManagerInstance);
        }
        
        GameObject multiplayer = GameObject.FindGameObjectWithTag("multiplayer");
        if (multiplayer == null)
        {
            Instantiate(multiplayerManagerInstance);
        }
    }
}
