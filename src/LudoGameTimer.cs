/*
 * Runs the per-turn countdown drawn as a radial fill. StartTimer binds an Image and starts the
 * countdown, and Update drains it every frame. In the last 5 s the bar turns red, and a warning
 * sound plays on the local player's turn. At zero, StopTimer reports the timeout to
 * GameBoardManager. Time spent with the app paused is subtracted on resume.
 */
using UnityEngine;
using UnityEngine.UI;

public class LudoGameTimer : MonoBehaviour
{
    /// <summary>
    /// Full turn length. The fill is timer divided by it, going from 1 at the start to 0 at
    /// timeout. It is static, so StartTimer changes it for every instance.
    /// </summary>
    private static float TIMER_LIMIT = 30.0f;
    public static LudoGameTimer instance;

    //image rendering properties for the clock.
    public Color RED;
    public Color GREEN;
    private Image radialBar;
    private AudioSource audioSrcTimeout;

    float tick;
    float timer;
    /// <summary>
    /// True while no countdown runs; it starts true so Update does nothing before StartTimer.
    /// </summary>
    bool isTimeOut = true;

    private void Awake()
    {
        instance = this;
        audioSrcTimeout = GetComponent<AudioSource>();
    }
    void Start()
    {
    }

    System.DateTime lastMinimize;
    double minimizedSeconds;
    void OnApplicationPause(bool isGamePause)
    {
        // Pauses are timed with wall-clock DateTime because Update, and so the deltaTime drain,
        // does not run while the application is paused.
        if (!isTimeOut)
        {
            if (isGamePause)
            {
                Debug.Log("Paused : ");
                GoToMinimize();

            }
            else
            {
                Debug.Log("Focused : ");
                GoToMaximize();
            }
        }
    }

    public void GoToMinimize()
    {
        lastMinimize = System.DateTime.Now;
    }

    public void GoToMaximize()
    {
        minimizedSeconds = (System.DateTime.Now - lastMinimize).TotalSeconds;
        Debug.Log("Total Minimized Seconds : " + minimizedSeconds.ToString());
        // Background time is subtracted, and a turn with less than 1 s left times out on the next
        // Update; e.g. timer 10 and 4 s away gives 6, and 9.5 s away gives 0.
        if (timer - minimizedSeconds >= 1)
        {
            timer = timer - (float)minimizedSeconds;
        }
        else
        {
            timer = 0;
        }
    }

    void Update()
    {
        if (!isTimeOut && radialBar != null)
        {
            //decreasing the fill amount.
            timer -= Time.deltaTime;
            radialBar.fillAmount = timer / TIMER_LIMIT;

            if (timer <= 5f)
            {
                radialBar.color = RED;
                // Starts the warning only when it is not already playing, so it is not restarted
                // every frame.
                if (!audioSrcTimeout.isPlaying&&MultiplayerManager.instance.IsMyTurn())
                {
                    audioSrcTimeout.Play();
                }
            }
            else
            {
                radialBar.color = GREEN;
            }


            //detect timeout event
            if (timer <= 0)
            {
                StopTimer();
            }
        }


    }

    public void StartTimer(float timeLImit, Image radialbar)
    {
        timeLImit = 23f;
        audioSrcTimeout.Stop();
        radialBar = radialbar;
        radialBar.enabled = true;
        tick = 0f;
        TIMER_LIMIT = timeLImit;
        timer = TIMER_LIMIT;
        isTimeOut = false;
    }

    public void StopTimer()
    {
        audioSrcTimeout.Stop();
        if (radialBar != null)
        {
            radialBar.enabled = false;
        }
        isTimeOut = true;
        GameBoardManager.instance.PlayerTimeOut();
    }

    /// <summary>
    /// Refills the countdown to the current TIMER_LIMIT on the same bar. It does not re-enable the
    /// bar or call PlayerTimeOut, and it pauses the warning sound rather than stopping it.
    /// </summary>
    public void RestartTimer()
    {
        audioSrcTimeout.Pause();
        timer = TIMER_LIMIT;
        tick = 0f;
        isTimeOut = false;
    }

    /// <summary>
    /// Ends the countdown and reports a timeout like StopTimer does, but leaves the radial bar
    /// enabled.
    /// </summary>
    public void ResetTimer()
    {
        isTimeOut = true;
        audioSrcTimeout.Stop();
        GameBoardManager.instance.PlayerTimeOut();
    }
}
