/*
 * Runs the daily bonus panel: it decides from a stored claim time whether the player may claim,
 * and shows a countdown if not. InitializeDailyBonus opens the panel and compares the time saved
 * in PlayerPrefs with the local clock; with no saved time the player is eligible at once.
 * DailyBonusRecievedFromServer sets the coin amount and offers the claim. ClaimBonus saves the new
 * claim time, then StartCoinAnim credits the coins, reports them to MultiplayerManager and closes
 * the panel after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonus : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts reach whichever DailyBonus woke last.
    /// </summary>
    public static DailyBonus instance;

    public Text text_timeRemaining;
    public Text text_Claiming;
    public Button button_bonusClaim;
    public Button close_Button;

    public GameObject dailyBonusPanel;
    public RectTransform dailyBonusRect;

    [Header("Bonus Effect Elements")]
    public Text scoreText;
    public Image imagePrefab;
    public RectTransform startAnimRect;
    public RectTransform rewardParentPanel;
    public RectTransform stopAnimRect;
    public Text rewardCoinText;
    public Image magicChest;
    public Sprite chestOpenSprite;
    public Sprite chestCloseSprite;

    private bool showTimeCounter;
    private float deltaTimer;

    /// <summary>
    /// Countdown parts that SetTimeCounter overwrites with the time left before the next claim.
    /// </summary>
    private int hourRemain = 24;
    private int minitRemain = 59;
    private int secondRemain = 59;

    /// <summary>
    /// Coins the next claim credits; it stays 0 until DailyBonusRecievedFromServer sets it.
    /// </summary>
    private int bonusCoinRecieved;

    void Awake()
    {
        instance = this;
        // The panel starts hidden until InitializeDailyBonus or DailyBonusRecievedFromServer opens
        // it.
        dailyBonusPanel.SetActive(false);
    }

    /// <summary>
    /// Shows the open chest and the claim button and hides the countdown; it does not open the
    /// panel itself.
    /// </summary>
    void EligibleForBonus()
    {
        magicChest.sprite=chestOpenSprite;
        text_Claiming.gameObject.SetActive(true);
        button_bonusClaim.gameObject.SetActive(true);
        text_timeRemaining.gameObject.SetActive(false);
    }

    void CheckIfEligibleForBonus()
    {
        DateTime now = System.DateTime.Now;
        // The six saved parts are rebuilt into a DateTime and subtracted from local time, so the
        // gap is measured on the device clock.
        TimeSpan span = now - Convert.ToDateTime(GetPreviousBonusDate());

        // Only more than 24 hours since the last claim makes the player eligible; a gap of exactly
        // 24 hours still counts down.
        if (span.TotalHours > 24)
        {
            EligibleForBonus();
        }
        else
        {
            // Example: 5 h 10 min 20 s since the claim gives 18 h, 49 min and 39 s left.
            SetTimeCounter(23 - span.Hours, 59 - span.Minutes, 59 - span.Seconds);

        }
    }


    void SetPreviousBonusDate()
    {
        int p_year, p_month, p_day, p_hour, p_minit, p_second;
        DateTime t = System.DateTime.Now;
        p_year = t.Year;
        p_month = t.Month;
        p_day = t.Day;
        p_hour = t.Hour;
        p_minit = t.Minute;
        p_second = t.Second;

        // Each part goes under its own key; GetPreviousBonusDate reads the same six keys, and
        // InitializeDailyBonus checks only for year.
        PlayerPrefs.SetInt("year",p_year);
        PlayerPrefs.SetInt("month",p_month);
        PlayerPrefs.SetInt("day",p_day);
        PlayerPrefs.SetInt("hour",p_hour);
        PlayerPrefs.SetInt("minit",p_minit);
        PlayerPrefs.SetInt("second",p_second);
    }

    DateTime GetPreviousBonusDate()
    {
        int p_year, p_month, p_day, p_hour, p_minit, p_second;

        p_year=PlayerPrefs.GetInt("year");
        p_month=PlayerPrefs.GetInt("month");
        p_day=PlayerPrefs.GetInt("day");
        p_hour=PlayerPrefs.GetInt("hour");
        p_minit=PlayerPrefs.GetInt("minit");
        p_second=PlayerPrefs.GetInt("second");

      return new DateTime(p_year,p_month,p_day,p_hour,p_minit,p_second);
    }

    void SetTimeCounter(int hourLast, int minitLast, int secondLast)
    {
        hourRemain = hourLast;
        minitRemain = minitLast;
        secondRemain = secondLast;
        showTimeCounter = true;
        text_timeRemaining.gameObject.SetActive(true);
    }

    public void ClaimBonus()
    {
        // The claim time is saved first, so a reopened panel counts down from this claim.
        SetPreviousBonusDate();
        // Close stays locked while the coins are credited; StartCoinAnim unlocks it.
        close_Button.interactable=false;
        button_bonusClaim.gameObject.SetActive(false);
        text_Claiming.gameObject.SetActive(false);
        StartCoinAnim();
    }


    public void CloseBonusPanel()
    {
        showTimeCounter = false;
        dailyBonusPanel.SetActive(false);
    }


    public void InitializeDailyBonus()
    {
        dailyBonusPanel.SetActive(true);
        button_bonusClaim.gameObject.SetActive(false);
        text_Claiming.gameObject.SetActive(false);

        if (PlayerPrefs.HasKey("year"))
        {
            CheckIfEligibleForBonus();
        }
        else
        {
            EligibleForBonus();
        }
    }

    public void DailyBonusRecievedFromServer(int bonusCoin)
    {
         
         bonusCoinRecieved = bonusCoin;

        dailyBonusPanel.SetActive(true);
        EligibleForBonus();
    }


    public void StartCoinAnim()
    {
        List<Image> temp = new List<Image>();
        // Thirteen coins start at random points within 60 units of the origin; SetParent with
        // false keeps that offset as a local position under the reward panel.
        for(int number=0; number<13;number++)
        {
            Image image=Instantiate(imagePrefab,UnityEngine.Random.insideUnitCircle*60f,imagePrefab.rectTransform.localRotation);
            image.rectTransform.SetParent(rewardParentPanel,false);
            temp.Add(image);
        }

        for(int i=0;i<temp.Count;i++)
        {
             // Each coin flies to the stop point in one second and is destroyed when it arrives.
             LeanTween.move(temp[i].rectTransform,stopAnimRect.localPosition,1f).setDestroyOnComplete(true);
        }
        SoundsManager.instance.PlayCoinCollectionSound();
        temp.Clear();
        // Crediting happens at once, not when the coins land; the same amount goes to the score
        // and to MultiplayerManager.RewardUser.
        ScoreManager.instance.IncreaseCurrentScore(bonusCoinRecieved);
        MultiplayerManager.instance.RewardUser(1,bonusCoinRecieved);
        scoreText.text=ScoreManager.instance.GetCurrentScore().ToString();
        magicChest.sprite=chestCloseSprite;
        close_Button.interactable=true;
        // Invoke finds the method by its name, so renaming CloseBonusPanel breaks this delayed
        // close.
        Invoke("CloseBonusPanel",1.5f);
    }
    /// <summary>
    /// Counts the score up in 101 steps as i runs from 100 to 0. Each step shows the running score,
    /// flies a coin for 0.2 s and shows i. The shown score rises from its start to start plus 100.
    /// Only after the loop is 100 credited, the bonus state rechecked and the close button
    /// unlocked.
    /// </summary>
    IEnumerator ScoreIncreasEffect()
    {

        int tempScore = ScoreManager.instance.GetCurrentScore();

        for (int i = 100; i >= 0; i--)
        {
            scoreText.text = tempScore.ToString();
            tempScore++;

            Image temp = Instantiate(imagePrefab, startAnimRect.localPosition, imagePrefab.rectTransform.localRotation);
            temp.rectTransform.SetParent(rewardParentPanel, false);
            LeanTween.move(temp.rectTransform, stopAnimRect.localPosition, 0.2f);
            rewardCoinText.text = i.ToString();
            SoundsManager.instance.PlayCoinSound();
            yield return new WaitForSeconds(0.005f);
        }
        ScoreManager.instance.IncreaseCurrentScore(100);
        CheckIfEligibleForBonus();
       close_Button.interactable = true;
    }
    #region IMAGE SCALE UP AND DOWN

    /// <summary>
    /// Grows the rect by 0.2 on each axis, for example scale 1 to 1.2, over 0.3 s with a back ease,
    /// and loops the tween without end.
    /// </summary>
    public void UIRectScaleAnimations(RectTransform rectToAnimate)
    {
        float zoomCount = 0.2f;
        Vector3 a = new Vector3(rectToAnimate.localScale.x + zoomCount,
            rectToAnimate.localScale.y + zoomCount, rectToAnimate.localScale.z + zoomCount);

        LeanTween.scale(rectToAnimate, a, 0.3f).setEase(LeanTweenType.easeInOutBack).setLoopCount(-1);

    }
    #endregion
}
