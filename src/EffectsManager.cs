using UnityEngine;

/// <summary>
/// Plays the board's particle effects: a tinted burst on each token step and a burst where a
/// token reaches home. Each effect object removes itself shortly after.
/// </summary>
public class EffectsManager : MonoBehaviour
{
    public static EffectsManager instance;

    public GameObject playerStepEffectPrefab;
    public GameObject playerWinEffectPrefab;
    public float effectLifeTime = 1f;

    private void Awake()
    {
        instance = this;
    }

    public void PlayPlayerStepEffect(Color color, Vector3 position)
    {
        GameObject effect = Instantiate(playerStepEffectPrefab, position, Quaternion.identity);
        effect.GetComponent<SpriteRenderer>().color = color;
        Destroy(effect, effectLifeTime);
    }

    public void PlayPlayerWinEffect(Vector3 position)
    {
        GameObject effect = Instantiate(playerWinEffectPrefab, position, Quaternion.identity);
        Destroy(effect, effectLifeTime);
    }
}
