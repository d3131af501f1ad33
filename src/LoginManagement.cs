/*
 * Drives the menu's login and account UI. Button clicks are checked for connectivity and forwarded
 * to UserManager, and the public methods here show or hide the login, loading and session-expired
 * panels. Other code reaches the component through a static instance set in Awake. Start calls
 * InitializePanel, which picks the starting panel state from UserManager's static flags, the saved
 * MultiplayerManager user and the socket state. Name, level and picture fill an upper panel that
 * LeanTween slides between source and destination anchors, and also a separate stats panel opened
 * by ShowUserInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginManagement : MonoBehaviour
{
    /// <summary>
    /// Holds the last component to run Awake; SetAllDataAndHideLoginPanel calls its animation
    /// through this reference.
    /// </summary>
    public static LoginManagement instance;

    public GameObject sessionExpiredPanel;
    public GameObject panel_loading;
    public GameObject panel_login;

    [Header("User Panel")]
    public RectTransform userPanelRect;
    public RectTransform animUserPanelRectSource;
    public RectTransform animUserPanelRectDestination;
    public RectTransform backButtonRect;
    public RectTransform animBackButtonRectSource;
    public RectTransform animBackButtonRectDestination;

    [Header("Player Stats")]
    public GameObject _playerStatsPanel;
    public RawImage _dpImage;
    public Text _unameText;
    public Text _userLevelText;
    public Text _winCount;
    public Text _lostCount;
    public Text _coinCount;
    public RawImage _dpPlayer;

    [Header("Login Stuff")]
    public Button button_firebase_guests_login;
    public Button button_fb_login;
    public Button button_fb_logout;

    public RawImage rawimage_facebook_profile_picture;
    public Text text_username;
    public Text text_userlevel;

    public Texture2D gauestDP;

    /// <summary>
    /// Hooks up the buttons and hides the login panel before any Start runs, and snaps the upper
    /// panel to its source anchors so the later show animation starts from there.
    /// </summary>
    private void Awake()
    {
        instance = this;

        sessionExpiredPanel.SetActive(false);

        //callback registration for login buttons
        button_fb_login.onClick.AddListener(delegate { FacebookLogin(); });
        button_fb_logout.onClick.AddListener(delegate { FacebookLogout(); });
        button_firebase_guests_login.onClick.AddListener(delegate { FirebaseLogin(); });

        panel_login.SetActive(false);
        UpperUserPanelHide();
    }

    void Start()
    {
        InitializePanel();
        _playerStatsPanel.SetActive(false);
    }

    //login callbacks
    private void FacebookLogin()
    {
       
            // Without a connection the internet notice is shown instead; unlike FirebaseLogin, no
            // loading panel is raised before the Facebook login starts.
            if (NPBinding.NetworkConnectivity.IsConnected)
            {
                UserManager.instance.FBLogin();
            }
            else
            {
                MenuHandler.instance.ActivateInternetPanel();
            }
           
    }

    private void FacebookLogout()
    {
        // Logs out of both Facebook and Firebase, then returns the UI to its guest state with the
        // login panel open and loading hidden.
        UserManager.instance.FBLogout();
        UserManager.instance.FirebaseLogout();
        ResetAllUIUserData();
        ShowBothPanel();
    }

    private void FirebaseLogin()
    {

        // The loading panel goes up before FirebaseInit with no timeout scheduled, unlike
        // ShowLoading, so it stays up until something calls a hide method.
        if (NPBinding.NetworkConnectivity.IsConnected)
        {
            panel_loading.SetActive(true);
            UserManager.instance.FirebaseInit();
        }
        else
        {
            MenuHandler.instance.ActivateInternetPanel();
        }

    }

    /// <summary>
    /// Chooses the panel state on entering the menu. If UserManager is not flagged as logged in but
    /// the saved MultiplayerManager user is, MockUserDataSetup restores that user first. After a
    /// game, when isAnyGameStarted is cleared so the check runs only once, the branches are:
    /// offline with no open socket hides both panels; online with an open socket and a logged-in
    /// user refills and shows the user panel; online and logged out hides both panels. If no game
    /// has run, a logged-out user only has the loading panel hidden.
    /// </summary>
    public void InitializePanel()
    {
        if (!UserManager.isUserLoggedIn)
            if (MultiplayerManager.instance.caltefenUser.isLoggedIn)
            {
                Debug.Log("Load user data from saved object");
                MultiplayerManager.instance.MockUserDataSetup();
            }

        if (UserManager.isAnyGameStarted)
        {
            UserManager.isAnyGameStarted = false;
            if (!NPBinding.NetworkConnectivity.IsConnected)
            {
                if (!MultiplayerManager.instance.IsSocketAvailableAndOpen())
                {
                    HideBothPanel();
                }

            }
            else if (NPBinding.NetworkConnectivity.IsConnected)
            {
                if (MultiplayerManager.instance.IsSocketAvailableAndOpen() && UserManager.isUserLoggedIn)
                {
                    SetAllDataAndHideLoginPanel();
                }
                else if (!UserManager.isUserLoggedIn)
                {
                    HideBothPanel();
                }

            }
        }
        else if (!UserManager.isUserLoggedIn)
        {
            HideLoadingPanel();
        }
    }

    public void SetDP()
    {
        // Uses the Facebook picture only when fbookLogin is 1. Any other value, including a
        // missing key (default 0), shows the guest picture.
        if (PlayerPrefs.GetInt("fbookLogin", 0) == 1)
        {
            rawimage_facebook_profile_picture.texture = UserManager.instance.GetUserDp();

        }
        else
        {
            rawimage_facebook_profile_picture.texture = gauestDP;
        }
    }

    public void ShowBothPanel()
    {
        panel_login.SetActive(true);
        panel_loading.SetActive(false);
    }

    /// <summary>
    /// Shows the loading panel and hides it after 30 s, unless HideLoadingPanel cancels that
    /// pending call first.
    /// </summary>
    public void ShowLoading()
    {
        panel_loading.SetActive(true);
        // Invoke and CancelInvoke find the method by its name string, so both strings must keep
        // matching InvokeHideLoading.
        Invoke("InvokeHideLoading", 30f);
    }
    public void InvokeHideLoading()
    {
        panel_loading.SetActive(false);
    }

    public void HideLoadingPanel()
    {
        // Cancels any pending ShowLoading timeout so it cannot later hide a loading panel that was
        // shown again.
        CancelInvoke("InvokeHideLoading");
        panel_loading.SetActive(false);
    }

    public void HideBothPanel()
    {
        panel_login.SetActive(false);
        panel_loading.SetActive(false);
    }

    public void SetAllDataAndHideLoginPanel()
    {

        Debug.Log("FBASE_LOGIN=" + PlayerPrefs.GetInt("fbaseLogin") + "FBASE_LOGOUT=" + PlayerPrefs.GetInt("isFbaseLogout"));
        // Fills the user panel for a Facebook login, or for a Firebase login not followed by a
        // logout. For example, fbookLogin 0, fbaseLogin 1 and isFbaseLogout 1 skip the fill and
        // leave isUserLoggedIn unchanged. The slide-in and the hiding of both panels happen in
        // every case.
        if (PlayerPrefs.GetInt("fbookLogin", 0) == 1 ||
            ((PlayerPrefs.GetInt("fbaseLogin", 0) == 1) && PlayerPrefs.GetInt("isFbaseLogout", 0) == 0))
        {
            text_userlevel.text = "Level : " + MultiplayerManager.PLAYER_LEVEL;
            text_username.text = UserManager.instance.GetUserName();
            rawimage_facebook_profile_picture.texture = UserManager.instance.GetUserDp();
            UserManager.isUserLoggedIn = true;
            Debug.Log("SET_ALL_DATA_1");
        }

        instance.AnimateUpperUserPanelShow();
        HideBothPanel();
    }

    /// <summary>
    /// Does the same fill and sets the logged-in flag as SetAllDataAndHideLoginPanel, but skips the
    /// PlayerPrefs check and does not animate the upper panel in.
    /// </summary>
    public void SetAllDataAndHideLoginPanel2()
    {
        text_userlevel.text = "Level : " + MultiplayerManager.PLAYER_LEVEL;
        text_username.text = UserManager.instance.GetUserName();
        rawimage_facebook_profile_picture.texture = UserManager.instance.GetUserDp();
        UserManager.isUserLoggedIn = true;
        HideBothPanel();
    }

    /// <summary>
    /// Puts the visible user fields back to the guest look and leaves the coin text as it is. The
    /// upper panel also snaps back to its source anchors.
    /// </summary>
    public void ResetAllUIUserData()
    {
        text_username.text = "Offline";
        rawimage_facebook_profile_picture.texture = gauestDP;
        _dpImage.texture = gauestDP;

        _unameText.text = "Offline";
        _userLevelText.text = "Level : ";
        _winCount.text = string.Empty;
        _lostCount.text = string.Empty;
        UpperUserPanelHide();
    }

    /// <summary>
    /// Only closes the login panel; PlayOfflineOverLoading also closes the loading panel shown over
    /// it.
    /// </summary>
    public void PlayOffline()
    {
        panel_login.SetActive(false);
    }

    public void PlayOfflineOverLoading()
    {
        panel_loading.SetActive(false);
        panel_login.SetActive(false);
    }

    public void ShowUserInfo()
    {
        Debug.Log("Clicked");
        // Logged-in users get the picture already on _dpPlayer, UserManager's name,
        // MultiplayerManager's static level and counts, and the ScoreManager score as coins.
        // Otherwise every field is blanked and shows the guest picture and "Offline". The panel is
        // opened in both cases.
        if (UserManager.isUserLoggedIn)
        {
            _dpImage.texture = _dpPlayer.texture;
            _unameText.text = UserManager.instance.GetUserName();
            _userLevelText.text = "Level : " + MultiplayerManager.PLAYER_LEVEL;
            _winCount.text = MultiplayerManager.PLAYER_WIN_COUNT;
            _lostCount.text = MultiplayerManager.PLAYER_LOST_COUNT;
            _coinCount.text = ScoreManager.instance.GetCurrentScore().ToString();
            _playerStatsPanel.SetActive(true);
            return;
        }
        else
        {
            _dpImage.texture = gauestDP;
            _unameText.text = "Offline";
            _userLevelText.text = "Level : ";
            _winCount.text = string.Empty;
            _lostCount.text = string.Empty;
            _coinCount.text = string.Empty;
            _playerStatsPanel.SetActive(true);
        }


    }

    public void HideUserInfo()
    {
        _playerStatsPanel.SetActive(false);
    }

    public void ShowSessionExpired()
    {
        sessionExpiredPanel.SetActive(true);
    }

    public void HideSessionExpired()
    {
        sessionExpiredPanel.SetActive(false);
    }

    /// <summary>
    /// Both tweens take 0.7 s with elastic easing toward the destination anchors' anchoredPosition.
    /// The Hide variant goes back to the source anchors, and UpperUserPanelHide does the same in
    /// 0.1 s without easing.
    /// </summary>
    public void AnimateUpperUserPanelShow()
    {
        LeanTween.move(userPanelRect, animUserPanelRectDestination.anchoredPosition, 0.7f).setEaseOutElastic();
        LeanTween.move(backButtonRect, animBackButtonRectDestination.anchoredPosition, 0.7f).setEaseOutElastic();
    }
    public void AnimateUpperUserPanelHide()
    {
        LeanTween.move(userPanelRect, animUserPanelRectSource.anchoredPosition, 0.7f).setEaseOutElastic();
        LeanTween.move(backButtonRect, animBackButtonRectSource.anchoredPosition, 0.7f).setEaseOutElastic();
    }

    public void UpperUserPanelHide()
    {
        LeanTween.move(userPanelRect, animUserPanelRectSource.anchoredPosition, 0.1f);
        LeanTween.move(backButtonRect, animBackButtonRectSource.anchoredPosition, 0.1f);
    }
}
