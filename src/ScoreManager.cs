/*
 * Keeps the player's score in memory and saves every change to PlayerPrefs at once. Awake stores
 * 1000 on first run before Start reads the value, and the object survives scene loads.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public static ScoreManager instance;

    private int score;

    // Use this for initialization
    private void Awake()
    {
        instance=this;
        DontDestroyOnLoad(gameObject);
        if(!PlayerPrefs.HasKey("ludomainscore"))
        {
            PlayerPrefs.SetInt("ludomainscore",1000);
        }
    }
    void Start ()
    {
        score =PlayerPrefs.GetInt("ludomainscore");
	}

    /// <summary>
    /// Returns 0 until Start has loaded the saved value.
    /// </summary>
    public int GetCurrentScore()
    {
        return score;
    }

    public void IncreaseCurrentScore(int _score)
    {
        score += _score;
        PlayerPrefs.SetInt("ludomainscore",score);
    }

    public void DecreaseCurrentScore(int _score)
    {
        score -= _score;
        PlayerPrefs.SetInt("ludomainscore", score);
    }

    /// <summary>
    /// Replaces the score outright instead of adding to it.
    /// </summary>
    public void UpdateScore(int scoreValue)
    {
        score = scoreValue;
        PlayerPrefs.SetInt("ludomainscore",score);
    }
}
