/*
 * Runs Google Mobile Ads for the game: a smart banner at the bottom, an interstitial and a
 * rewarded video, all built in Awake, with the object kept alive across scene loads and reachable
 * through a static instance. Ad callbacks only set static flags; Update reads them each frame,
 * clears them and then tells the object tagged "menuhandler" that a video started, was rewarded or
 * was closed early. Awake must run before OnEnable, because OnEnable subscribes to the ad objects
 * Awake creates, and OnDisable destroys the banner and interstitial and unsubscribes. The banner
 * loads when RequestBannerAgain is called and shows from its loaded handler. Failed banner or
 * interstitial loads and every closed rewarded video start a new request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using GoogleMobileAds.Api;


public class AdmobManager : MonoBehaviour {

    /// <summary>
    /// Each Awake overwrites this with the newest component.
    /// </summary>
    public static AdmobManager instance = null;
    /// <summary>
    /// Looked up again each time a flag fires, because the tagged menu object can differ from scene
    /// to scene.
    /// </summary>
    MenuHandler MenuHandlerRef;


    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// One request is built in Awake and reused for every banner, interstitial and rewarded load.
    /// </summary>
    private AdRequest adRequest;

    /// <summary>
    /// These static flags are written by ad callbacks and read and cleared by Update.
    /// </summary>
    private static bool isAdWatched;
    private static bool isAdSkipped;

    /// <summary>
    /// Set on reward and read when the video closes, so a close after a reward is not counted as a
    /// skip.
    /// </summary>
    private static bool isVideoFinished;
    private static bool isVideoStarted;

    string adUnitIdBanner = "YOUR_BANNER_AD_UNIT_ID";
    string adUnitIdInterstitial = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    string adUnitIdRewardVideo = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";



    // Use this for initialization
    void Awake()
    {
        // Awake sets the instance before Start or OnEnable on other objects can read it.
        instance = this;
        // The object survives scene changes, so ads and subscriptions stay in place.
        DontDestroyOnLoad(this.gameObject);


        adRequest = new AdRequest.Builder().Build();
        // The plugin's shared rewarded-video object, so every load and Show goes through it.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        bannerView = new BannerView(adUnitIdBanner, AdSize.SmartBanner, AdPosition.Bottom);



        // The interstitial has to exist before OnEnable runs, or the subscriptions there would
        // have no object.
        RequestInterstitial();
        RequestRewardBasedVideo();

    }

    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 60;
    }

    void OnEnable()
    {
        // Subscriptions are made here and undone in OnDisable, so disabling and re-enabling does
        // not attach the handlers twice.
        bannerView.OnAdLoaded += this.HandleOnAdLoaded;
        bannerView.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        bannerView.OnAdOpening += this.HandleOnAdOpening;
        bannerView.OnAdClosed += this.HandleOnAdClosed;
        bannerView.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;



        interstitial.OnAdLoaded += this.HandleOnAdLoadedInterstitial;
        interstitial.OnAdFailedToLoad += this.HandleOnAdFailedToLoadInterstitial;
        interstitial.OnAdOpening += this.HandleOnAdOpeningInterstitial;
        interstitial.OnAdClosed += this.HandleOnAdClosedInterstitial;
        interstitial.OnAdLeavingApplication += this.HandleOnAdLeavingApplicationInterstitial;



        rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
    }

    void OnDisable()
    {
        // The banner and interstitial are destroyed before their handlers are removed; the shared
        // rewarded object is only unsubscribed.
        bannerView.Destroy();
        interstitial.Destroy();

        bannerView.OnAdLoaded -= this.HandleOnAdLoaded;
        bannerView.OnAdFailedToLoad -= this.HandleOnAdFailedToLoad;
        bannerView.OnAdOpening -= this.HandleOnAdOpening;
        bannerView.OnAdClosed -= this.HandleOnAdClosed;
        bannerView.OnAdLeavingApplication -= this.HandleOnAdLeavingApplication;



        interstitial.OnAdLoaded -= this.HandleOnAdLoadedInterstitial;
        interstitial.OnAdFailedToLoad -= this.HandleOnAdFailedToLoadInterstitial;
        interstitial.OnAdOpening -= this.HandleOnAdOpeningInterstitial;
        interstitial.OnAdClosed -= this.HandleOnAdClosedInterstitial;
        interstitial.OnAdLeavingApplication -= this.HandleOnAdLeavingApplicationInterstitial;



        rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
    }

    // Update is called once per frame
    void Update()
    {
        // Each flag is cleared first so the start, reward or skip is handled only once, even if no
        // menu handler is found. The start comes first, as it does from the ad.
        if (isVideoStarted)
        {
            isVideoStarted = false;

            // FindGameObjectWithTag gives null when nothing has the tag, and the ternary then
            // skips GetComponent.
            GameObject menuHandlerObject = GameObject.FindGameObjectWithTag("menuhandler");
            MenuHandlerRef = menuHandlerObject != null ? menuHandlerObject.GetComponent<MenuHandler>() : null;

            if (MenuHandlerRef != null)
            {

                MenuHandlerRef.isVideoOngoing = true;

            }

        }

        if (isAdWatched)
        {
            isAdWatched = false;

            GameObject menuHandlerObject = GameObject.FindGameObjectWithTag("menuhandler");
            MenuHandlerRef = menuHandlerObject != null ? menuHandlerObject.GetComponent<MenuHandler>() : null;

            if (MenuHandlerRef != null)
            {

                // A reward reaches the menu only once per rewarded callback, since the flag was
                // cleared above.
                MenuHandlerRef.RewardLudoUser();

            }

        }

        if (isAdSkipped)
        {
            isAdSkipped = false;

            GameObject menuHandlerObject = GameObject.FindGameObjectWithTag("menuhandler");
            MenuHandlerRef = menuHandlerObject != null ? menuHandlerObject.GetComponent<MenuHandler>() : null;

            if (MenuHandlerRef != null)
            {

                // Reached when the video closed without a reward callback first.
                MenuHandlerRef.VideoSkipped();

            }

        }
    }



    /// <summary>
    /// Public way for other code to start a banner load; a successful load then shows it through
    /// HandleOnAdLoaded.
    /// </summary>
    public void RequestBannerAgain()
    {
        RequestBanner();
    }

    void RequestBanner()
    {
        bannerView.LoadAd(adRequest);
    }


    void RequestInterstitial()
    {
        interstitial = new InterstitialAd(adUnitIdInterstitial);
        interstitial.LoadAd(adRequest);
    }

    void RequestRewardBasedVideo()
    {
        rewardBasedVideo.LoadAd(adRequest, adUnitIdRewardVideo);
    }

    #region Banner callback handlers

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        print("OnAdLoaded event received.");
        // The banner appears as soon as any load completes, including the reload after a failure.
        bannerView.Show();

    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("Interstitial Failed to load: " + args.Message);
        // A failed banner load starts another load at once, so retries continue for as long as
        // loads fail.
        RequestBanner();
    }

    public void HandleOnAdOpening(object sender, EventArgs args)
    {
        print("AdOpening");
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        print("AdClosed");
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        print("LeavingApplication");
    }

    #endregion
    #region Interstitial and reward video callback handlers

    public void HandleOnAdLoadedInterstitial(object sender, EventArgs args)
    {
        print("OnAdLoaded event received.");
    }

    public void HandleOnAdFailedToLoadInterstitial(object sender, AdFailedToLoadEventArgs args)
    {
        print("Interstitial Failed to load: " + args.Message);
        // A failed interstitial load makes a new interstitial and loads it again straight away.
        RequestInterstitial();
    }

    public void HandleOnAdOpeningInterstitial(object sender, EventArgs args)
    {
        print("AdOpening");
    }

    public void HandleOnAdClosedInterstitial(object sender, EventArgs args)
    {
        print("AdClosed");
    }

    public void HandleOnAdLeavingApplicationInterstitial(object sender, EventArgs args)
    {
        print("LeavingApplication");
    }


    /// <summary>
    /// Sets two flags: isAdWatched for Update to reward the user, and isVideoFinished for the close
    /// handler.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        isAdWatched = true;
        isVideoFinished = true;


    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {

    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        // The scene lookup is for the main thread, so Update tells the menu.
        isVideoStarted = true;

    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Example: reward then close leaves isVideoFinished true, so it is reset and no skip is
        // raised; close with no reward leaves it false, so isAdSkipped makes Update call
        // VideoSkipped.
        if (!isVideoFinished)
        {
            isAdSkipped = true;

        }
        else
        {
            isVideoFinished = false;

        }

        // Every close loads the next rewarded video, whether or not it was watched to the end.
        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
    }


    #endregion

    public void ShowBanner()
    {
        bannerView.Show();
    }

    public void HideBanner()
    {
        bannerView.Hide();
    }



    public void ShowInterstitial()
    {
        // In both branches a new interstitial is requested, so a later call may find one ready.
        if (interstitial.IsLoaded()) {
            interstitial.Show();
            RequestInterstitial();

        }
        else
        {
            RequestInterstitial();

        }
    }

    public void ShowRewardVideo()
    {
        // No load check is made here; callers can ask IsRewardVideoAdLoaded first.
        rewardBasedVideo.Show();
    }




    public bool IsRewardVideoAdLoaded()
    {

        // Returns the plugin's IsLoaded result unchanged.
        if (rewardBasedVideo.IsLoaded())
        {

            return true;

        }
        else
        {
            return false;
        }

    }





}
