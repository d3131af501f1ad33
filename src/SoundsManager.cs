using UnityEngine;

/// <summary>
/// Persistent sound player: music on its own source, every effect on the effects source unless
/// sound is switched off.
/// </summary>
public class SoundsManager : MonoBehaviour
{
    public static SoundsManager instance;

    public AudioSource musicSource;
    public AudioSource effectsSource;

    [Header("Clips")]
    public AudioClip uiButtonClickClip;
    public AudioClip toggleClickClip;
    public AudioClip coinCollectionClip;
    public AudioClip coinClip;
    public AudioClip chatPopUpClip;
    public AudioClip killClip;
    public AudioClip diceThrowClip;
    public AudioClip playerStepClip;
    public AudioClip tokenEnterClip;

    private bool isSoundOn = true;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void PlayEffect(AudioClip clip)
    {
        if (isSoundOn)
        {
            effectsSource.clip = clip;
            effectsSource.Play();
        }
    }

    public void PlayUIButtonClickSound()
    {
        PlayEffect(uiButtonClickClip);
    }

    public void PlayToggleClickSound()
    {
        PlayEffect(toggleClickClip);
    }

    public void PlayCoinCollectionSound()
    {
        PlayEffect(coinCollectionClip);
    }

    public void PlayCoinSound()
    {
        PlayEffect(coinClip);
    }

    public void PlayChatPopUp()
    {
        PlayEffect(chatPopUpClip);
    }

    public void PlayKillSound()
    {
        PlayEffect(killClip);
    }

    public void PlayDiceThrowSounds()
    {
        PlayEffect(diceThrowClip);
    }

    public void PlayPlayerStepSound()
    {
        PlayEffect(playerStepClip);
    }

    public void PlayTokenEnterSound()
    {
        PlayEffect(tokenEnterClip);
    }

    public void MusicOn()
    {
        musicSource.loop = true;
        musicSource.Play();
    }

    public void MusicOff()
    {
        musicSource.Stop();
    }

    public void SoundOn()
    {
        isSoundOn = true;
    }

    public void SoundOff()
    {
        isSoundOn = false;
        effectsSource.Stop();
    }
}
