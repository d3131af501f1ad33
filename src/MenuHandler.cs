/*
 * Runs the main menu scene: it opens and closes panels, records the player's choices in
 * PlayerPrefs keys (GameType, NoOfPlayers, PlayerColor, the playerN names, gamecoin,
 * playwithfriends, music, sound, vibration), and then loads the "MAIN" scene with those values in
 * place. Online play runs through a chain of calls. OnlineMultiplayer or PlayWithFriends first
 * checks connectivity, the socket, login and maintenance, then CoinSelectionMenu shows the entry
 * tiers and the SelectRoomType methods pass a tier to CoinChecker. CoinChecker either creates a
 * friends room or starts matchmaking and joins a room. OnlineMPlayerNext then fills in names and
 * colour, animates the pot and loads the game after three seconds. Back is the shared close
 * routine; it also runs as the delayed target of Invoke for timeouts and is locked by isMatchFound
 * once a match is found.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Facebook.Unity;

using System.Collections.Generic;

/// <summary>
/// MonoBehaviour for the menu scene; nearly every public method is meant to be wired to a UI event
/// or called through the static instance.
/// </summary>
public class MenuHandler : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so any script can reach this menu after scene load without a serialized
    /// reference; if two copies exist, the last one to wake wins.
    /// </summary>
    public static MenuHandler instance;

    public GameObject panelMain; //reference to MAIN MENU panel
    public GameObject panelSelectionParent; // reference to selection parent for player 2, player 3, player 4 and player color selection panels
    public GameObject panelPlayer2Selection; // reference to Player 2 MENU panel
    public GameObject panelPlayer3Selection; // reference to Player 3 MENU panel
    public GameObject panelPlayerColorSelection; // reference to Player color MENU panel
    public GameObject panelSetting; // GAME OBJECT REFERENCE FOR SETTINGS PANEL
    public GameObject panelRules; // GAME OBJECT REFERENCE FOR RULES PANEL
    public GameObject updateDialogPanel; // reference to Update  panel
    public GameObject comingSoonPanel;
    public GameObject comingSoonPanelChild;

    public Toggle musicImage;
    public Toggle soundImage;

    public Sprite soundOffSprite;
    public Sprite soundOnSprite;

    public Sprite musicOffSprite;
    public Sprite musicOnSprite;

    [Header("Animated Elements")]

    public GameObject colorSelectionPanel;
    public GameObject player2Selection;

    [Header("Score")]

    public Text scoreText;
    public Text scoreCollectionText;
    public Text scoreCollectionMainText;
    public GameObject scoreCollectionPanel;
    public GameObject scoreCollectionChildPanel;
    public GameObject coinRoomSelectionChildPanel;
    public Button moreButton;

    [Header("Escape")]

    public GameObject escapePanel;
    public GameObject escapeChildPanel;

    [Header("Score Effect")]

    public RectTransform startRectTransform;
    public RectTransform stopRectTransform;

    public RectTransform parentRect;
    public Image imagePrefab;

    [Header("Coin Panel")]

    public GameObject coinPanel;
    public GameObject coinChildPanel;

    public Text textAds;
    public Button adsButton;

    [Header("Setting Buttons Anim")]

    public Button musicButton;
    public Button soundButton;

    public RectTransform musicStopRect;
    public RectTransform soundStopRect;
    public RectTransform baseRectPosition;

    [Header("Anim Effects")]

    public RectTransform moreCoinButtonRectTransform; //rect transform which animates

    [Header("Reward")]

    public GameObject rewardPanel;

    public RectTransform startAnimRect;
    public RectTransform stopAnimRect;

    public RectTransform rewardParentPanel;
    public Text rewardCoinText;

    [Header("Firebase")]

    public Text text_updateNote; //update note
    public GameObject panelUpdateDialog; //update dialog panel
    public Button closeButton; //Close button on panel
    public Button updateButton; //update button on panel

    [Header("Player name selection")]

    public GameObject panel2p;
    public GameObject panel3p;
    public GameObject panel4p;

    public Button button2p;
    public Button button3p;
    public Button button4p;

    public InputField input2_1;
    public InputField input2_2;

    public InputField input3_1;
    public InputField input3_2;
    public InputField input3_3;

    public InputField input4_1;
    public InputField input4_2;
    public InputField input4_3;
    public InputField input4_4;

    [Header("Matchmaking")]

    public GameObject matchmakingPanel;
    public GameObject matchmakingChildPanel;
    public GameObject matchAnimPanel;

    public RawImage playerDP;
    public Image opponentDP;

    public Text playerUname;
    public Text opponentName;

    public GameObject matchmakingTimerPanel; //Panel starts envelope when match making starts
    public RectTransform playerAnimStar; //Player panel coordinate
    public RectTransform opponentAnimStar;

    public GameObject matchmakingCoinsPanel;

    public GameObject multiplayerSelectionPanel;

    public GameObject[] _matchingAnimPanels; //spinning loader
    public Image[] _matchingPlayerDP; //Images For Matching Players
    public GameObject[] _matchedPlayers;
    public RectTransform[] _matchedPlayersRects; //Transform of Each Matched Players to decide where they will get animated to on Matchmaking Found
    public GameObject[] _matchedPlayersNames; //Matching Player Names to set visiblity active on Match Found

    [Header("Leaderboard")]

    public GameObject canvasLeaderboard; //Leaderboard Panel canvas.
    public Button leaderBoardButton; //Leaderboard Button

    [Header("Player Stats")]

    public GameObject _playerStatsPanel;

    [Header("Play With Friends")]

    public GameObject _playwithfrndPanel;
    public GameObject _playwithfrndChildPanel;
    public GameObject _roomCreatedPanel;
    public GameObject _joinRoomPanel; //Room Joining Panel
    public InputField _roomCodeInput;
    public Text _roomCodeText;
    public GameObject _creatingRoomLoading;

    [Header("Other")]

    public GameObject _internetNotReachable;
    public GameObject dailyBonusPanel;

    public bool isVideoOngoing = false;

    public Text matchmakingTime;

    public Toggle vibrationToggle;

    public GameObject _serverMaintenancePanel;

    public GameObject sessionExpired;

    public Text[] winningCoinText;
    
    public Button logoutButton; 
    
    public Button fbinvitebutton;

    /// <summary>
    /// Nine entry-fee tiers, read by index by the SelectRoomType methods in ascending order and
    /// paired index-for-index with winningCoinText in CoinSelectionMenu, so winningCoinText must
    /// not be longer than nine.
    /// </summary>
    private int[] entryCoinsValue = { 1000, 5000, 10000, 50000, 100000, 500000, 1000000, 5000000, 10000000 };

    //SHARE AND REVIEW Links and contents
    string shareHeader = "CALTEFEN : Play and recall your childhood memory.";
    /// <summary>
    /// Store link for the Android build, used by RateGame, ShareGame and ShareRoomCode.
    /// </summary>
    string playLink = "https://play.google.com/store/apps/details?id=com.example.boardgame";
    /// <summary>
    /// Store link for the iOS build, used by the same three methods as playLink.
    /// </summary>
    string appLink = "https://itunes.apple.com/us/app/board-game/id0000000000";
    string fbPageLink = "https://facebook.com/examplegamepage";

    #region Unity Methods
    /// <summary>
    /// Awake runs before any Start in the scene, so the static instance is ready before other
    /// scripts call into it from their own Start.
    /// </summary>
    void Awake() {
        MenuHandler.instance = this;
    }

    /// <summary>
    /// Turns the countdown in Update on and off; MatchMakingStart sets it, and OnlineMPlayerNext
    /// and Back clear it.
    /// </summary>
    private bool isMatchmakingTimer = false;
    /// <summary>
    /// Once a match is found this stays true, and Back then does nothing; nothing in this class
    /// sets it back to false, so the lock lasts until the scene is loaded again.
    /// </summary>
    private bool isMatchFound = false;
    /// <summary>
    /// Seconds left shown on the matchmaking screen; it starts at 60 to match the 60-second Back
    /// timeout.
    /// </summary>
    private float matchmakingTimer = 0;

    /// <summary>
    /// InitializSelection runs first, so every return to the menu resets the colour to "R" and the
    /// player count to 2 before any panel is shown.
    /// </summary>
    void Start() {
        InitializSelection();
        InitializeMusicAndSound(); //Initialization of Music , Sound and Vibration

        // Forcing these panels off here makes the scene start with only the main menu visible,
        // whatever state the panels were saved in.
        panelSelectionParent.SetActive(false); //Needed to stay deactivated

        panelPlayer2Selection.SetActive(false); //Needed to stay deactivated
        panelPlayer3Selection.SetActive(false); //Needed to stay deactivated
        panelPlayerColorSelection.SetActive(false); //Needed to stay deactivated

        comingSoonPanel.SetActive(false);

        matchmakingPanel.SetActive(false); //Matchmaking Panel

        coinRoomSelectionChildPanel.SetActive(false);

        _internetNotReachable.SetActive(false);

        _serverMaintenancePanel.SetActive(false);

        canvasLeaderboard.SetActive(false);

        _playerStatsPanel.SetActive(false);

        multiplayerSelectionPanel.SetActive(false);

        _playwithfrndPanel.SetActive(false);

        _roomCreatedPanel.SetActive(false);

        _joinRoomPanel.SetActive(false);

        _creatingRoomLoading.SetActive(false);

        panel3p.SetActive(false);
        panel4p.SetActive(false);

        panelRules.SetActive(false);

        panelSetting.SetActive(false);

        escapePanel.SetActive(false);

        scoreCollectionPanel.SetActive(false);

        coinPanel.SetActive(false);

        rewardPanel.SetActive(false);

        moreButton.gameObject.SetActive(false);

        // Only the 2-player button keeps its outline, so the highlighted button matches the
        // NoOfPlayers value of 2 written by InitializSelection.
        button3p.GetComponent<Outline>().enabled = false;

        button4p.GetComponent<Outline>().enabled = false;

        // Shows the score stored under this PlayerPrefs key; a missing key shows 0.
        scoreText.text = PlayerPrefs.GetInt("ludomainscore").ToString();

        // Starts an endless pulse on the more-coins button that runs as long as the object exists.
        UIRectScaleAnimations(moreCoinButtonRectTransform);
    }

    /// <summary>
    /// Checks each frame for the Escape key, which reports the Android back button, and runs the
    /// matchmaking countdown.
    /// </summary>
    void Update() {
        // The platform check means Escape presses in the Editor or on other platforms are ignored
        // here.
        if (Input.GetKeyDown(KeyCode.Escape) && Application.platform == RuntimePlatform.Android) {
            Escape();
        }

        if(isMatchmakingTimer) {
            // Counts down by frame time and shows the rounded value; for example 59.4 shows "59".
            // Once the value reaches zero or below, the text stops changing and stays at its last
            // rounded value.
            if(matchmakingTimer > 0) {
                matchmakingTimer -= Time.deltaTime;
                matchmakingTime.text = Mathf.RoundToInt(matchmakingTimer).ToString();
            }
        }
    }
    #endregion
    #region UI Methods
    /// <summary>
    /// If the quit dialog is already open, the key does nothing. Otherwise it opens the quit dialog
    /// only when none of the listed overlays is active, and in all other cases closes the open
    /// overlays through Back. Any new panel that Back closes has to be added to this list too, or
    /// the key would open the quit dialog on top of it.
    /// </summary>
    public void Escape() {
        if (!escapePanel.activeSelf) {
            if (!panelSelectionParent.activeSelf && !panelPlayer2Selection.activeSelf && !panelPlayer3Selection.activeSelf && !panelPlayerColorSelection.activeSelf && !panelSetting.activeSelf && !scoreCollectionPanel.activeSelf && !coinPanel.activeSelf && !panelSetting.activeSelf && !updateDialogPanel.activeSelf && !comingSoonPanel.activeSelf && !panelUpdateDialog.activeSelf && !dailyBonusPanel.activeSelf && !matchmakingPanel.activeSelf && !canvasLeaderboard.activeSelf && !sessionExpired.activeSelf && !multiplayerSelectionPanel.activeSelf && !_playwithfrndPanel.activeSelf && !_joinRoomPanel.activeSelf && !_roomCreatedPanel.activeSelf && !_creatingRoomLoading.activeSelf && !panelRules.activeSelf) {
                escapePanel.SetActive(true);
                AnimationPopUpPanel(escapeChildPanel);
                SoundsManager.instance.PlayUIButtonClickSound();
                // The interstitial is requested only when the quit dialog opens, not when the key
                // merely closes a panel.
                AdmobManager.instance.ShowInterstitial();

            } else {
                Back();
            }
        }
    }
    #endregion

    #region Initialization
    /// <summary>
    /// Sets the default selection each time it is called, and sets up the vibration toggle: a
    /// stored 1 turns it on, any other stored value turns it off, and a missing key turns it on and
    /// stores 1.
    /// </summary>
    public void InitializSelection() {
        PlayerPrefs.SetString("PlayerColor", "R");
        PlayerPrefs.SetInt("NoOfPlayers", 2);

        if(PlayerPrefs.HasKey("vibration")) {
            if(PlayerPrefs.GetInt("vibration") == 1) {
                vibrationToggle.isOn = true;
            } else {
                vibrationToggle.isOn = false;
            }
        } else {
            vibrationToggle.isOn = true;
            PlayerPrefs.SetInt("vibration", 1);
        }
    }

    /// <summary>
    /// Internet Not reachable Panel.
    /// </summary>
    public void ActivateInternetPanel() {
        _internetNotReachable.SetActive(true);
    }

    /// <summary>
    /// Disable Or De-active The Internet Not Reachable Panel.
    /// </summary>
    public void DeactivateInternetPanel() {
        _internetNotReachable.SetActive(false);
    }

    public void DeactivateServerMaintenancePanel() {
        _serverMaintenancePanel.SetActive(false);
    }
    #endregion
    #region Game Types
    /// <summary>
    /// IN GAME WITH COMPUTER
    /// </summary>
    public void WithComputer() {
        // Game type 1 is play against the computer. The player-count panel is shown inside the
        // shared selection parent, which Back later hides as a whole.
        SoundsManager.instance.PlayUIButtonClickSound();
        PlayerPrefs.SetInt("GameType", 1); // set the game type to 1
        panelSelectionParent.SetActive(true);
        panelPlayer2Selection.SetActive(true);
        AnimationPopUpPanel(player2Selection);
    }
    /// <summary>
    /// Local Multiplayer Panel
    /// </summary>
    public void LocalMultiplayer() {
        // Game type 2 is local multiplayer. It opens the name-entry panel without the pop-up
        // animation used by the other flows.
        SoundsManager.instance.PlayUIButtonClickSound();
        PlayerPrefs.SetInt("GameType", 2); // set the game type to 2
        panelSelectionParent.SetActive(true);
        panelPlayer3Selection.SetActive(true);
    }
    /// <summary>
    /// Online Multiplayer 
    /// </summary>
    public void OnlineMultiplayer() {
        // Runs four gates in order: network, open socket, logged-in user, maintenance flag. Each
        // failed gate shows its own panel, or starts the socket connection with a loading screen,
        // and leaves isOnlineButtonClicked set on MultiplayerManager. Only when all four pass does
        // it go on to the coin tier selection with playwithfriends set to 0.
        if (NPBinding.NetworkConnectivity.IsConnected) {
            if (MultiplayerManager.instance.IsSocketAvailableAndOpen()) {
                if (UserManager.isUserLoggedIn) {
                    if (MultiplayerManager.isServerUnderMaintenance) {
                        _serverMaintenancePanel.SetActive(true);
                    } else {
                        PlayerPrefs.SetInt("playwithfriends", 0);
                        CoinSelectionMenu(); // Matchmaking Code in was implemented on Coin Selection Menu to reduce code in futures to make the code more manouvereable
                    }
                } else {
                    MultiplayerManager.instance.isOnlineButtonClicked = true;
                    LoginManagement.instance.ShowBothPanel();
                }
            } else {
                MultiplayerManager.instance.isOnlineButtonClicked = true;
                MultiplayerManager.instance.CreateSocketConnection();
                LoginManagement.instance.ShowLoading();
            }
        } else {
            ActivateInternetPanel();
        }
    }

    /// <summary>
    /// Does the same final step as the success branch of OnlineMultiplayer without checking the
    /// gates again, so the caller must already know they pass.
    /// </summary>
    public void HandlePendingClickOnline() {
        PlayerPrefs.SetInt("playwithfriends", 0);
        CoinSelectionMenu(); // Matchmaking Code in was implemented on Coin Selection Menu to reduce code in futures to make the code more manouvereable
    }

    /// <summary>
    /// Selecting Coin flow
    /// </summary>
    public void CoinSelectionMenu() {
        // Always forces a two-player online game and game type 3 before filling in the tier
        // prizes.
        PlayerPrefs.SetInt("NoOfPlayers", 2);
        SoundsManager.instance.PlayUIButtonClickSound();
        PlayerPrefs.SetInt("GameType", 3); // set the game type to 3

        /* Set Winning Coins */
        if(PlayerPrefs.GetInt("NoOfPlayers") == 2) {
            for (int i = 0; i < winningCoinText.Length; i++) {
                winningCoinText[i].text = (entryCoinsValue[i] * 2).ToString();
            }
        } else if (PlayerPrefs.GetInt("NoOfPlayers") == 4) {
            for (int i = 0; i < winningCoinText.Length; i++) {
                winningCoinText[i].text = (entryCoinsValue[i] * 3).ToString();
            }
        }

        multiplayerSelectionPanel.SetActive(false);

        // scoreCollectionPanel holds both the insufficient-coins message and the tier picker; the
        // message child is hidden so only the tier list appears.
        scoreCollectionPanel.SetActive(true);
        scoreCollectionChildPanel.SetActive(false);
        coinRoomSelectionChildPanel.SetActive(true);
        AnimationPopUpPanel(coinRoomSelectionChildPanel);
        SoundsManager.instance.PlayUIButtonClickSound();
    }

    /// <summary>
    /// Starts a 60-second timeout that calls Back, which leaves matchmaking unless
    /// OnlineMPlayerNext cancels it first. The countdown display is started at the same value.
    /// </summary>
    public void MatchMakingStart() {
        Invoke("Back", 60f); //60 second to cancel from match making
        matchmakingTimer = 60;
        isMatchmakingTimer = true;

        // The pot panel stays hidden until CoinAniimMatchmaking fills it in after a match.
        matchmakingCoinsPanel.SetActive(false);

        panelSelectionParent.SetActive(true);
        matchmakingPanel.SetActive(true);
        matchmakingChildPanel.SetActive(true);

        AnimationPopUpPanel(matchmakingChildPanel);

        /* Match Making Initialization */
        if(PlayerPrefs.GetInt("NoOfPlayers") == 2) {
            for (int i = 1; i < _matchedPlayers.Length; i++) {
                _matchedPlayers[i].SetActive(false);
            }
        } else if(PlayerPrefs.GetInt("NoOfPlayers") == 4) {
            for (int i = 1; i < _matchedPlayers.Length; i++) {
                _matchedPlayers[i].SetActive(true);
            }
        }

        // Opponent names and pictures start hidden and are shown per player in OnlineMPlayerNext.
        // This loop indexes _matchingPlayerDP by the length of _matchedPlayersNames, so the
        // picture array must be at least that long.
        for (int i = 0; i < _matchedPlayersNames.Length; i++) {
            _matchedPlayersNames[i].SetActive(false);
            _matchingPlayerDP[i].gameObject.SetActive(false);
        }

        /* Set User Display Picture On Match Making Panel */
        playerUname.text = UserManager.instance.GetUserName();
        playerDP.texture = UserManager.instance.GetUserDp();
    }

    /// <summary>
    /// Called when the room is filled. playerTurnMap maps turn order to positions in roomPlayers:
    /// entry 0 gives the player1name slot and entries 1 and up give the opponent slots. Cancelling
    /// the Back timeout and setting isMatchFound first makes sure neither the timeout nor a Back
    /// press can break the match once it is being set up.
    /// </summary>
    public void OnlineMPlayerNext(List<RoomPlayers> roomPlayers, int[] playerTurnMap) {
        CancelInvoke("Back"); //Back method gets cancel
        isMatchmakingTimer = false;
        isMatchFound = true;

        string[] playerColors;

        if (PlayerPrefs.GetInt("NoOfPlayers") == 2) {
            PlayerPrefs.SetString("player1name", roomPlayers[playerTurnMap[0]].userName);
            PlayerPrefs.SetString("player2name", roomPlayers[playerTurnMap[1]].userName);

            // The colour comes from the peerID of the player in turn slot 0, looked up in a table
            // that depends on the player count. For example, peerID 1 gives "B" with two players
            // and "Y" with four; peerID must be between 0 and 3.
            playerColors = new string[] { "Y", "B", "R", "G" };
            PlayerPrefs.SetString("PlayerColor", playerColors[roomPlayers[playerTurnMap[0]].peerID]);
        } else if (PlayerPrefs.GetInt("NoOfPlayers") == 4) {
            PlayerPrefs.SetString("player1name", roomPlayers[playerTurnMap[0]].userName);
            PlayerPrefs.SetString("player2name", roomPlayers[playerTurnMap[1]].userName);
            PlayerPrefs.SetString("player3name", roomPlayers[playerTurnMap[2]].userName);
            PlayerPrefs.SetString("player4name", roomPlayers[playerTurnMap[3]].userName);
        
            playerColors = new string[] { "R", "Y", "G", "B" };
            PlayerPrefs.SetString("PlayerColor", playerColors[roomPlayers[playerTurnMap[0]].peerID]);
        }

        Debug.Log("COLOR = " + PlayerPrefs.GetString("PlayerColor"));

        matchAnimPanel.SetActive(false);
 
        // Shows NoOfPlayers − 1 opponent slots, for example one slot for two players. Slot i shows
        // the player at turn i + 1 and stops that slot's loading spinner.
        for (int i = 0; i < (PlayerPrefs.GetInt("NoOfPlayers") - 1); i++) {
            _matchedPlayersNames[i].SetActive(true);
            _matchedPlayersNames[i].GetComponent<Text>().text = roomPlayers[playerTurnMap[i + 1]].userName;

            _matchingPlayerDP[i].gameObject.SetActive(true);

            _matchingAnimPanels[i].SetActive(false);
        }

        matchmakingTimerPanel.SetActive(false);
        // The pot animation runs and the entry fee is taken during the three seconds before the
        // game scene loads.
        CoinAniimMatchmaking();
        Invoke("MultiplayerMatchFound", 3f);
    }

    /* Sets the flags for the game session and loads the game scene. */
    void MultiplayerMatchFound() {
        // Both static flags are set before the scene load, so they are already true when the game
        // scene starts.
        UserManager.isAnyGameStarted = true;
        MultiplayerManager.isGameOngoing = true;

        SceneManager.LoadScene("MAIN");
    }


    /// <summary>
    /// Online Multiplayer with friends functionality
    /// </summary>
    public void PlayWithFriends() {
        // Uses the same four gates as OnlineMultiplayer, but it does not set
        // isOnlineButtonClicked. On success it stores playwithfriends = 1, which makes CoinChecker
        // create a private room instead of joining matchmaking.
        SoundsManager.instance.PlayUIButtonClickSound();
        if (NPBinding.NetworkConnectivity.IsConnected) {
            if (MultiplayerManager.instance.IsSocketAvailableAndOpen()) {
                if (UserManager.isUserLoggedIn) {
                    if (MultiplayerManager.isServerUnderMaintenance) {
                        _serverMaintenancePanel.SetActive(true);
                    } else {
                        PlayerPrefs.SetInt("playwithfriends", 1);
                        panelSelectionParent.SetActive(true);
                        _playwithfrndPanel.SetActive(true);
                        AnimationPopUpPanel(_playwithfrndChildPanel);
                    }
                } else {
                    LoginManagement.instance.ShowBothPanel();
                }
            } else {
                MultiplayerManager.instance.CreateSocketConnection();
                LoginManagement.instance.ShowLoading();
            }
        } else {
            ActivateInternetPanel();
        }
    }

    /// <summary>
    /// Creating a room goes through the same tier picker. CoinSelectionMenu does not touch
    /// playwithfriends, so the value 1 from PlayWithFriends still selects the create-room branch in
    /// CoinChecker.
    /// </summary>
    public void OnClickCreateRoom() {
        CoinSelectionMenu();
    }

    /// <summary>
    /// The message goes into a Text found by child position (child 1, then its child 0), so
    /// changing the order of children in this prefab breaks it. Each call also schedules an
    /// automatic hide after 10 seconds.
    /// </summary>
    public void ShowCreatingRoomDialog(string msg) {
        _creatingRoomLoading.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = msg;
        _creatingRoomLoading.SetActive(true);

        Invoke("HideCreatingRoomDialog", 10f);
    }

    public void HideCreatingRoomDialog() {
        // Cancelling every pending auto-hide means an early hide does not leave a timer that would
        // later close a dialog opened afterwards.
        CancelInvoke("HideCreatingRoomDialog");
        _creatingRoomLoading.SetActive(false);
    }

    public void OnClickJoinRoom() {
        _joinRoomPanel.SetActive(true);
    }

    //Room Code has been Received And Now Room Code Dialaog To Show
    public void RoomCodeRecieved(string RoomCodeRecieved) {
        _roomCodeText.text = RoomCodeRecieved;
        _roomCreatedPanel.SetActive(true);

        HideCreatingRoomDialog();
    }

    /// <summary>
    /// Builds a share message that lists the current platform's store link first and ends with the
    /// room code on screen; on other platforms nothing is shared.
    /// </summary>
    public void ShareRoomCode() {
        string sharingHeader = "Play LUDO with me ";
        string sharingTail = " Open LUDO and go to Play With Friends -> Join Room and Enter Room Code ";

        if (Application.platform == RuntimePlatform.Android) {
            ShareBunch.GetInstance().ShareText(sharingHeader + " Download for Android - " + playLink +" Download for iPhone - "+appLink+ sharingTail + _roomCodeText.text);
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            ShareBunch.GetInstance().ShareText(sharingHeader + " Download for iPhone - " + appLink + " Download for Android - "+playLink + sharingTail + _roomCodeText.text);
        }
    }

    public void JoinWithCode() {
        // An empty or null code is ignored. Otherwise the game is set to two-player online (type
        // 3) before the join request, matching what CoinChecker sets for room creation.
        if (!string.IsNullOrEmpty(_roomCodeInput.text)) {
            Debug.Log("Joined With Code " + _roomCodeInput.text);
            PlayerPrefs.SetInt("NoOfPlayers", 2);
            PlayerPrefs.SetInt("GameType", 3);
            MultiplayerManager.instance.JoinRoomWithCode(_roomCodeInput.text);
        }
    }

    /// <summary>
    /// Uses the coming-soon dialog as a general message box; the Text is found as child 0 of the
    /// dialog's child panel. It also clears the typed room code and closes any loading dialog.
    /// </summary>
    public void ShowErrorMessage(string errorMessage) {
        Debug.Log("Show Error Message");
        comingSoonPanel.SetActive(true);
        comingSoonPanelChild.SetActive(true);
        comingSoonPanelChild.transform.GetChild(0).gameObject.GetComponent<Text>().text = errorMessage;
        AnimationPopUpPanel(comingSoonPanelChild);
        _roomCodeInput.text = string.Empty;
        HideCreatingRoomDialog();
    }
    #endregion

    #region Selection method
    /// <summary>
    /// Only the toggle being switched on writes the count, so the off event from the toggle that
    /// loses the selection does not overwrite the new value.
    /// </summary>
    public void TwoPlayer(bool value) {
        if (value) {
            SoundsManager.instance.PlayToggleClickSound();
            PlayerPrefs.SetInt("NoOfPlayers", 2);
        }
    }
    public void ThreePlayer(bool value) {
        if (value) {
            SoundsManager.instance.PlayToggleClickSound();
            PlayerPrefs.SetInt("NoOfPlayers", 3);
        }
    }
    public void FourPlayer(bool value) {
        if (value) {
            SoundsManager.instance.PlayToggleClickSound();
            PlayerPrefs.SetInt("NoOfPlayers", 4);
        }
    }
    /// <summary>
    /// Marks the 2-player button with its outline and shows the panel with two name fields; ThreeP
    /// and FourP do the same for their own counts.
    /// </summary>
    public void TwoP() {
        SoundsManager.instance.PlayToggleClickSound();
        PlayerPrefs.SetInt("NoOfPlayers", 2);
        button3p.GetComponent<Outline>().enabled = false;
        button4p.GetComponent<Outline>().enabled = false;
        button2p.GetComponent<Outline>().enabled = true;

        panel2p.SetActive(true);
        panel3p.SetActive(false);
        panel4p.SetActive(false);

    }
    public void ThreeP() {
        SoundsManager.instance.PlayToggleClickSound();

        PlayerPrefs.SetInt("NoOfPlayers", 3);

        button2p.GetComponent<Outline>().enabled = false;
        button4p.GetComponent<Outline>().enabled = false;
        button3p.GetComponent<Outline>().enabled = true;

        panel2p.SetActive(false);
        panel3p.SetActive(true);
        panel4p.SetActive(false);
    }
    public void FourP() {
        SoundsManager.instance.PlayToggleClickSound();

        PlayerPrefs.SetInt("NoOfPlayers", 4);

        button2p.GetComponent<Outline>().enabled = false;
        button3p.GetComponent<Outline>().enabled = false;
        button4p.GetComponent<Outline>().enabled = true;

        panel2p.SetActive(false);
        panel3p.SetActive(false);
        panel4p.SetActive(true);
    }

    /// <summary>
    /// Copies the names from the input panel that matches NoOfPlayers; empty fields are stored as
    /// empty names, and a count outside 2–4 writes no names. The colour is always set to "R" for
    /// local games.
    /// </summary>
    public void LocalMPlayerNext() {
        PlayerPrefs.SetString("PlayerColor", "R");

        if (PlayerPrefs.GetInt("NoOfPlayers") == 2) {
            PlayerPrefs.SetString("player1name", input2_1.text);
            PlayerPrefs.SetString("player2name", input2_2.text);
        } else if (PlayerPrefs.GetInt("NoOfPlayers") == 3) {
            PlayerPrefs.SetString("player1name", input3_1.text);
            PlayerPrefs.SetString("player2name", input3_2.text);
            PlayerPrefs.SetString("player3name", input3_3.text);
        } else if (PlayerPrefs.GetInt("NoOfPlayers") == 4) {
            PlayerPrefs.SetString("player1name", input4_1.text);
            PlayerPrefs.SetString("player2name", input4_2.text);
            PlayerPrefs.SetString("player3name", input4_3.text);
            PlayerPrefs.SetString("player4name", input4_4.text);
        }

        //This Flag Needs To SET before Scene is loading.
        UserManager.isAnyGameStarted = true;

        SceneManager.LoadScene("MAIN");
    }

    /// <summary>
    /// The bool is not read, so a toggle being switched off also writes its colour; the last event
    /// to arrive decides the stored value. The other three colour methods work the same way.
    /// </summary>
    public void _SelectRedPlayer(bool value) {
        Debug.Log("RED");

        SoundsManager.instance.PlayToggleClickSound();
        PlayerPrefs.SetString("PlayerColor", "R");
    }

    public void _SelectYellowPlayer(bool value) {
        Debug.Log("YELLOW");

        SoundsManager.instance.PlayToggleClickSound();
        PlayerPrefs.SetString("PlayerColor", "Y");
    }

    public void _SelectGreenPlayer(bool value) {
        Debug.Log("GREEN");

        SoundsManager.instance.PlayToggleClickSound();
        PlayerPrefs.SetString("PlayerColor", "G");



    }

    public void _SelectBluePlayer(bool value) {
        Debug.Log("BLUE");

        SoundsManager.instance.PlayToggleClickSound();
        PlayerPrefs.SetString("PlayerColor", "B");
    }

    /// <summary>
    /// used when you select Player options or color selection game plays with computers
    /// </summary>
    public void PlayGame() {
        SoundsManager.instance.PlayUIButtonClickSound();
        StartGame();
    }

    /// <summary>
    /// The local player is always slot 1; slots 2–4 get fixed computer names whatever the player
    /// count, and the game scene is loaded with the game-started flag already set.
    /// </summary>
    public void StartGame() {
        PlayerPrefs.SetString("player1name", "You");

        PlayerPrefs.SetString("player2name", "Computer1");
        PlayerPrefs.SetString("player3name", "Computer2");
        PlayerPrefs.SetString("player4name", "Computer3");

        //This Flag Needs To SET before Scene is loading.
        UserManager.isAnyGameStarted = true;

        SceneManager.LoadScene("MAIN");
    }
    #endregion

    #region Coin Method

    /// <summary>
    /// Closes the tier or insufficient-coins panel before opening the coin shop, and enables the ad
    /// button only when a rewarded video is already loaded.
    /// </summary>
    public void Coin() {

        if (scoreCollectionPanel.activeSelf) {
            scoreCollectionPanel.SetActive(false);
        }

        rewardPanel.SetActive(false);
        coinPanel.SetActive(true);
        coinChildPanel.SetActive(true);
        AnimationPopUpPanel(coinChildPanel);
        SoundsManager.instance.PlayUIButtonClickSound();

        if (AdmobManager.instance.IsRewardVideoAdLoaded()) {
            textAds.text = "Watch video and earn 1000 coins";
            adsButton.interactable = true;
        } else {
            textAds.text = "There is no video available at this time";
            adsButton.interactable = false;
        }



    }

    /// <summary>
    /// Shows the reward panel in place of the shop content and starts the coin animation, which
    /// also credits the coins.
    /// </summary>
    public void RewardLudoUser() {
        rewardPanel.SetActive(true);
        coinChildPanel.SetActive(false);
        StartCoinAnim();
    }

    /// <summary>
    /// Clears the video flag so Back can close the coin panel again, and refreshes the ad button
    /// from the current load state.
    /// </summary>
    public void VideoSkipped() {
        isVideoOngoing = false;

        if (AdmobManager.instance.IsRewardVideoAdLoaded()) {
            textAds.text = "Watch video and earn 100 coins";
            adsButton.interactable = true;
        } else {
            textAds.text = "There is no video loaded at this time";
            adsButton.interactable = false;
        }
    }

    public void WatchVideoAd() {
        AdmobManager.instance.ShowRewardVideo();
    }

    /// <summary>
    /// Spawns 13 coin images at random points within 60 units of the panel's origin. Parenting with
    /// worldPositionStays false makes those positions local to rewardParentPanel. Each coin flies
    /// to stopAnimRect over one second and destroys itself; clearing the list afterwards does not
    /// stop the tweens.
    /// </summary>
    public void StartCoinAnim() {
        List<Image> images = new List<Image>();

        for (int i = 0; i < 13; i++) {
            Image img = Instantiate(imagePrefab, Random.insideUnitCircle * 60, imagePrefab.rectTransform.localRotation);
            img.rectTransform.SetParent(rewardParentPanel, false);
            images.Add(img);
        }

        for (int i = 0; i < images.Count; i++) {
            LeanTween.move(images[i].rectTransform, stopAnimRect.localPosition, 1f).setDestroyOnComplete(true);
        }

        SoundsManager.instance.PlayCoinCollectionSound();

        images.Clear();
        // The same 1000 coins are added to the local score and sent to the server, then the header
        // score is refreshed.
        ScoreManager.instance.IncreaseCurrentScore(1000);
        /// Increasing Player Score on Sever.
        MultiplayerManager.instance.RewardUser(0, 1000);
        scoreText.text = ScoreManager.instance.GetCurrentScore().ToString();
        // The flag must be cleared before Back runs 1.5 seconds later, or Back would leave the
        // coin panel open.
        isVideoOngoing = false;
        Invoke("Back", 1.5f);
    }

    #endregion

    #region Match Making Method

    /// <summary>
    /// Plays the pot animation for a found match and takes the entry fee stored in "gamecoin". With
    /// two players, ten coins fly from each side. Every other count uses four sources (the player
    /// plus the first three matched-player rects) and shows the fee × 4. For example, a 5000 entry
    /// shows a pot of 10000 with two players.
    /// </summary>
    public void CoinAniimMatchmaking() {
        if(PlayerPrefs.GetInt("NoOfPlayers") == 2) {
            List<Image> images = new List<Image>();
            List<Image> local_Opponent_images = new List<Image>();
            for (int i = 0; i < 10; i++) {
                // onUnitSphere × 60 puts each coin exactly 60 units from the start point in 3D, so
                // part of the offset goes into z.
                Image img_Player = Instantiate(imagePrefab, playerAnimStar.localPosition + Random.onUnitSphere * 60, imagePrefab.rectTransform.localRotation);
                Image img_Opponent = Instantiate(imagePrefab, opponentAnimStar.localPosition + Random.onUnitSphere * 60, imagePrefab.rectTransform.localRotation);
                img_Player.rectTransform.SetParent(matchmakingChildPanel.transform, false);
                img_Opponent.rectTransform.SetParent(matchmakingChildPanel.transform, false);
                images.Add(img_Player);
                local_Opponent_images.Add(img_Opponent);
            }

            for (int i = 0; i < images.Count; i++) {
                LeanTween.move(images[i].rectTransform, matchmakingTimerPanel.GetComponent<RectTransform>().localPosition, 1f).setDestroyOnComplete(true);
                LeanTween.move(local_Opponent_images[i].rectTransform, matchmakingTimerPanel.GetComponent<RectTransform>().localPosition, 1f).setDestroyOnComplete(true);
            }

            SoundsManager.instance.PlayCoinCollectionSound();

            images.Clear();
            local_Opponent_images.Clear();

            matchmakingCoinsPanel.transform.GetChild(0).GetComponent<Text>().text = (PlayerPrefs.GetInt("gamecoin") * 2).ToString();
        } else {
            List<Image> images = new List<Image>();
            List<Image> player2images = new List<Image>();
            List<Image> player3images = new List<Image>();
            List<Image> player4images = new List<Image>();
            for (int i = 0; i < 10; i++) {
                Image img_Player = Instantiate(imagePrefab, playerAnimStar.localPosition + Random.onUnitSphere * 60, imagePrefab.rectTransform.localRotation);
                Image img_Opponent2 = Instantiate(imagePrefab, _matchedPlayersRects[0].localPosition + Random.onUnitSphere * 60, imagePrefab.rectTransform.localRotation);
                Image img_Opponent3 = Instantiate(imagePrefab, _matchedPlayersRects[1].localPosition + Random.onUnitSphere * 60, imagePrefab.rectTransform.localRotation);
                Image img_Opponent4 = Instantiate(imagePrefab, _matchedPlayersRects[2].localPosition + Random.onUnitSphere * 60, imagePrefab.rectTransform.localRotation);
                img_Player.rectTransform.SetParent(matchmakingChildPanel.transform, false);
                img_Opponent2.rectTransform.SetParent(matchmakingChildPanel.transform, false);
                img_Opponent3.rectTransform.SetParent(matchmakingChildPanel.transform, false);
                img_Opponent4.rectTransform.SetParent(matchmakingChildPanel.transform, false);
                images.Add(img_Player);
                player2images.Add(img_Opponent2);
                player3images.Add(img_Opponent3);
                player4images.Add(img_Opponent4);
            }

            for (int i = 0; i < images.Count; i++) {
                LeanTween.move(images[i].rectTransform, matchmakingTimerPanel.GetComponent<RectTransform>().localPosition, 1f).setDestroyOnComplete(true);
                LeanTween.move(player2images[i].rectTransform, matchmakingTimerPanel.GetComponent<RectTransform>().localPosition, 1f).setDestroyOnComplete(true);
                LeanTween.move(player3images[i].rectTransform, matchmakingTimerPanel.GetComponent<RectTransform>().localPosition, 1f).setDestroyOnComplete(true);
                LeanTween.move(player4images[i].rectTransform, matchmakingTimerPanel.GetComponent<RectTransform>().localPosition, 1f).setDestroyOnComplete(true);
            }

            SoundsManager.instance.PlayCoinCollectionSound();

            images.Clear();
            player2images.Clear();
            player3images.Clear();
            player4images.Clear();

            matchmakingCoinsPanel.transform.GetChild(0).GetComponent<Text>().text = (PlayerPrefs.GetInt("gamecoin") * 4).ToString();
        }

        matchmakingCoinsPanel.SetActive(true);

        // The fee is taken from the local score here, after the match is found, not when
        // matchmaking starts.
        ScoreManager.instance.DecreaseCurrentScore(PlayerPrefs.GetInt("gamecoin"));
        scoreText.text = ScoreManager.instance.GetCurrentScore().ToString();
    }
    #endregion

    #region Score Methods
    /// <summary>
    /// Replaces the local score with the value from the server and shows it in the header.
    /// </summary>
    public void UpdateScoreText(int serverScore) {
        ScoreManager.instance.UpdateScore(serverScore);
        scoreText.text = ScoreManager.instance.GetCurrentScore().ToString();
    }
    #endregion

    #region UI Methods
    /// <summary>
    /// Shared close routine for buttons, the Escape key and the delayed Invoke calls. It does
    /// nothing after a match is found, so a late timeout or a Back press cannot pull the player out
    /// of a starting game.
    /// </summary>
    public void Back() {
        /* If Back/Cancel Button was Clicked After Match Found!!! All Buttons Remain Deactivated */
        if (!isMatchFound) {
            SoundsManager.instance.PlayUIButtonClickSound();

            // Leaving an open matchmaking screen cancels the 60-second timeout and stops the
            // countdown. For online games (type 3) it also leaves the server queue and clears the
            // room data.
            if (matchmakingPanel.activeSelf) {
                CancelInvoke("Back");
                isMatchmakingTimer = false;

                matchmakingChildPanel.SetActive(false);
                matchmakingPanel.SetActive(false);

                if (PlayerPrefs.GetInt("GameType") == 3) {
                    MultiplayerManager.instance.RemoveFromMatchMaking();
                    MultiplayerManager.instance.ClearRoomData();
                }
            }

            panelSelectionParent.SetActive(false);

            panelPlayer2Selection.SetActive(false);
            panelPlayer3Selection.SetActive(false);
            panelPlayerColorSelection.SetActive(false);

            scoreCollectionPanel.SetActive(false);

            // The coin panel stays open while a rewarded video is playing, so the reward flow can
            // still show on it.
            if (!isVideoOngoing) {
                coinPanel.SetActive(false);
            }

            if (panelSetting.activeSelf) {
                CloseSettingPanelNow();
            }

            if (canvasLeaderboard.activeSelf) {
                HideLeaderboardUI();
            }

            // This close happens before the room-deleted message below, which reuses the same
            // dialog; in the other order the message would be hidden straight away.
            if (comingSoonPanel.activeSelf) {
                comingSoonPanel.SetActive(false);
            }

            if(multiplayerSelectionPanel.activeSelf) {
                multiplayerSelectionPanel.SetActive(false);
            }

            if(_playwithfrndPanel.activeSelf) {
                _playwithfrndPanel.SetActive(false);
            }

            // Closing the room-code panel deletes the custom room on the server and confirms it
            // with the shared message dialog.
            if(_roomCreatedPanel.activeSelf) {
                MultiplayerManager.instance.RemoveFromCustomRoom();
                _roomCreatedPanel.SetActive(false);

                Debug.Log("Show Room Deleted Dialogs");
                comingSoonPanel.SetActive(true);
                comingSoonPanelChild.SetActive(true);
                comingSoonPanelChild.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Room successfully deleted";
                AnimationPopUpPanel(comingSoonPanelChild);
            }

            if(_joinRoomPanel.activeSelf) {
                _joinRoomPanel.SetActive(false);
            }

            if(panelRules.activeSelf) {
                panelRules.SetActive(false);
            }
        }
    }

    public void OpenRulesPanel() {
        panelRules.SetActive(true);
    }

    public void CloseRulesPanel() {
        panelRules.SetActive(false);
    }

    /// <summary>
    /// Moves from the player-count panel to colour selection inside the same parent panel.
    /// </summary>
    public void Next() {
        SoundsManager.instance.PlayUIButtonClickSound();
        panelPlayer2Selection.SetActive(false);
        panelPlayer3Selection.SetActive(false);
        panelPlayerColorSelection.SetActive(true);

        AnimationPopUpPanel(colorSelectionPanel);
    }

    /// <summary>
    /// Logout is enabled only for a logged-in user, and the invite button only while the Facebook
    /// SDK reports a login, both checked each time the panel opens.
    /// </summary>
    public void OpenSettingPanel() {
        logoutButton.interactable = UserManager.isUserLoggedIn;
        fbinvitebutton.interactable = FB.IsLoggedIn;
        SoundsManager.instance.PlayUIButtonClickSound();
        panelSetting.SetActive(true);
        Debug.Log("OPEN_SETTING_PANEL");
    }

    public void CloseSettingPanel() {
        SoundsManager.instance.PlayUIButtonClickSound();
        CloseSettingPanelNow();
    }

    /// <summary>
    /// Closes the settings panel without a click sound; Back uses this because it has already
    /// played one.
    /// </summary>
    public void CloseSettingPanelNow() {
        Debug.Log("CLOSE_SETTING_PANEL");
        panelSetting.SetActive(false);
    }

    /// <summary>
    /// Opens the store page for the current platform; on other platforms nothing happens.
    /// </summary>
    public void RateGame() {
        SoundsManager.instance.PlayUIButtonClickSound();
        if (Application.platform == RuntimePlatform.Android) {
            Application.OpenURL(playLink);
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Application.OpenURL(appLink);
        }
    }

    /// <summary>
    /// Builds a share text that puts the current platform's store link first; on other platforms
    /// nothing is shared.
    /// </summary>
    public void ShareGame() {
        SoundsManager.instance.PlayUIButtonClickSound();
         if (Application.platform == RuntimePlatform.Android) {
            ShareBunch.GetInstance().ShareText(shareHeader +" Download for Android - " + playLink+" Download for iPhone - "+appLink);
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            ShareBunch.GetInstance().ShareText(shareHeader +" Download for iPhone - " + appLink +" Download for Android - "+ playLink);
        }
    }

    public void Like() {
        Debug.Log("facebook Like Game");
        SoundsManager.instance.PlayUIButtonClickSound();
        Application.OpenURL(fbPageLink);
    }
    #endregion

    #region Music And Sound
    /// <summary>
    /// Applies the stored music and sound settings to the toggles and to SoundsManager; a missing
    /// key turns the setting on and stores 1. A stored value other than 0 or 1 leaves the toggle
    /// and the audio state unchanged.
    /// </summary>
    public void InitializeMusicAndSound() {
        if (!PlayerPrefs.HasKey("music")) {
            musicImage.isOn = true;
            PlayerPrefs.SetInt("music", 1);
            SoundsManager.instance.MusicOn();
        } else {
            if (PlayerPrefs.GetInt("music") == 0) {
                musicImage.isOn = false;
                PlayerPrefs.SetInt("music", 0);
                SoundsManager.instance.MusicOff();
            } else if (PlayerPrefs.GetInt("music") == 1) {
                musicImage.isOn = true;
                PlayerPrefs.SetInt("music", 1);
                SoundsManager.instance.MusicOn();
            }
        }


        if (!PlayerPrefs.HasKey("sound")) {
            soundImage.isOn = true;
            PlayerPrefs.SetInt("sound", 1);
            SoundsManager.instance.SoundOn();
        } else {
            if (PlayerPrefs.GetInt("sound") == 0) {
                soundImage.isOn = false;
                PlayerPrefs.SetInt("sound", 0);
                SoundsManager.instance.SoundOff();
            } else if (PlayerPrefs.GetInt("sound") == 1) {
                soundImage.isOn = true;
                PlayerPrefs.SetInt("sound", 1);
                SoundsManager.instance.SoundOn();
            }
        }

        // Called from Start after InitializSelection has already written the vibration key, so the
        // default of 1 applies only when this is called on its own.
        if(PlayerPrefs.GetInt("vibration", 1) == 1) {
            vibrationToggle.isOn = true;
        } else {
            vibrationToggle.isOn = false;
        }
    }

    /// <summary>
    /// Reads the toggle's own state rather than the parameter; the two match when this is wired to
    /// that toggle's value-changed event. Sound below works the same way.
    /// </summary>
    public void Music(bool _isOn) {
        Debug.Log(_isOn);
        SoundsManager.instance.PlayUIButtonClickSound();
        if (!musicImage.isOn) {
            PlayerPrefs.SetInt("music", 0);
            SoundsManager.instance.MusicOff();
        } else {
            PlayerPrefs.SetInt("music", 1);
            SoundsManager.instance.MusicOn();
        }
    }

    public void Sound(bool _isOn) {
        Debug.Log(_isOn);
        SoundsManager.instance.PlayUIButtonClickSound();

        if (!soundImage.isOn) {
            PlayerPrefs.SetInt("sound", 0);
            SoundsManager.instance.SoundOff();
        } else {
            PlayerPrefs.SetInt("sound", 1);
            SoundsManager.instance.SoundOn();
        }
    }
    #endregion  
    //EXIT
    public void Yes() {
        // Application.Quit has no effect in the Editor.
        Application.Quit();
    }

    public void No() {
        escapePanel.SetActive(false);
    }

    public void CloseComingSoonPanel() {
        comingSoonPanel.SetActive(false);
    }

    /// <summary>
    /// Each SelectRoomType method passes one entry of entryCoinsValue to CoinChecker, from index 0
    /// here up to index 8.
    /// </summary>
    public void SelectRoomType1K() {
        CoinChecker(entryCoinsValue[0]);
    }

    public void SelectRoomType5K() {
        CoinChecker(entryCoinsValue[1]);
    }

    public void SelectRoomType10K() {
        CoinChecker(entryCoinsValue[2]);
    }

    public void SelectRoomType50K() {
        CoinChecker(entryCoinsValue[3]);
    }

    public void SelectRoomType100K() {
        CoinChecker(entryCoinsValue[4]);
    }

    public void SelectRoomType500K() {
        CoinChecker(entryCoinsValue[5]);
    }

    public void SelectRoomType1000K() {
        CoinChecker(entryCoinsValue[6]);
    }

    public void SelectRoomType5000K() {
        CoinChecker(entryCoinsValue[7]);
    }

    public void SelectRoomType10000K() {
        CoinChecker(entryCoinsValue[8]);
    }

    /// <summary>
    /// Allows entry when the score is at least the fee, so a score of 1000 can enter the 1000 tier.
    /// The fee is stored as "gamecoin" for the later deduction. In friends mode a two-player room
    /// is created. Otherwise matchmaking starts, with its UI and timeout, before the join request
    /// is sent.
    /// </summary>
    public void CoinChecker(int roomCoins) {
        if (PlayerPrefs.GetInt("playwithfriends") == 1) //Play With Friends
          {
            //Check for sufficient coin.

            if (ScoreManager.instance.GetCurrentScore() >= roomCoins) {
                PlayerPrefs.SetInt("gamecoin", roomCoins);

                scoreCollectionPanel.SetActive(false);

                PlayerPrefs.SetInt("NoOfPlayers", 2);
                PlayerPrefs.SetInt("GameType", 3);

                MultiplayerManager.instance.CreateRoom(roomCoins, PlayerPrefs.GetInt("NoOfPlayers"));



            } else {
                // When coins are too few, the tier list is swapped for the insufficient-coins
                // message with the current score and the more-coins button.
                scoreCollectionMainText.text =
                    "You don't have sufficient coins, watch video and earn coins";
                scoreCollectionPanel.SetActive(true);
                scoreCollectionChildPanel.SetActive(true);
                coinRoomSelectionChildPanel.SetActive(false);

                moreButton.gameObject.SetActive(true);

                scoreCollectionText.text = ScoreManager.instance.GetCurrentScore().ToString();
                AnimationPopUpPanel(scoreCollectionChildPanel);
                SoundsManager.instance.PlayUIButtonClickSound();
            }
        } else {
            if (ScoreManager.instance.GetCurrentScore() >= roomCoins) {
                PlayerPrefs.SetInt("gamecoin", roomCoins);

                scoreCollectionPanel.SetActive(false);

                MatchMakingStart();
                MultiplayerManager.instance.JoinRoom(roomCoins, PlayerPrefs.GetInt("NoOfPlayers"));
            } else {
                scoreCollectionMainText.text =
                    "You don't have sufficient coins, watch video and earn coins";
                scoreCollectionPanel.SetActive(true);
                scoreCollectionChildPanel.SetActive(true);
                coinRoomSelectionChildPanel.SetActive(false);

                moreButton.gameObject.SetActive(true);

                scoreCollectionText.text = ScoreManager.instance.GetCurrentScore().ToString();
                AnimationPopUpPanel(scoreCollectionChildPanel);
                SoundsManager.instance.PlayUIButtonClickSound();
            }
        }
    }

    /// <summary>
    /// Builds a new legacy clip on each call and plays it on the target's Animation component,
    /// which must exist. The clip scales x and y from 0 to 1.1 at 0.3 s, 0.9 at 0.4 s and 1.0 at
    /// 0.5 s, giving an overshoot-and-settle pop that ends at full size.
    /// </summary>
    public void AnimationPopUpPanel(GameObject goAnim) {
        Animation anim = goAnim.GetComponent<Animation>();
        AnimationCurve curve;

        AnimationClip newClip;

        newClip = new AnimationClip();
        newClip.legacy = true;

        Keyframe[] keys;
        keys = new Keyframe[4];
        keys[0] = new Keyframe(0.0f, 0.0f);
        keys[1] = new Keyframe(0.3f, 1.1f);
        keys[2] = new Keyframe(0.4f, 0.9f);
        keys[3] = new Keyframe(0.5f, 1.0f);
        curve = new AnimationCurve(keys);

        newClip.SetCurve("", typeof(Transform), "localScale.x", curve);
        newClip.SetCurve("", typeof(Transform), "localScale.y", curve);

        anim.AddClip(newClip, newClip.name);
        anim.Play(newClip.name);
    }

    /// <summary>
    /// Moves the music and sound buttons to their open positions over 0.3 seconds with a spring
    /// ease.
    /// </summary>
    public void SettingButtonOpenAnim() {
        LeanTween.move(musicButton.GetComponent<RectTransform>(), musicStopRect.localPosition, 0.3f).setEase(LeanTweenType.easeSpring);
        LeanTween.move(soundButton.GetComponent<RectTransform>(), soundStopRect.localPosition, 0.3f).setEase(LeanTweenType.easeSpring);
    }

    /// <summary>
    /// Grows the rect by 0.2 on every axis from its current scale (for example 1 to 1.2) over 0.3
    /// seconds, and a loop count of −1 repeats this without end.
    /// </summary>
    public void UIRectScaleAnimations(RectTransform rectToAnimate) {
        float animScale = 0.2f;
        Vector3 animScaleTo = new Vector3(rectToAnimate.localScale.x + animScale, rectToAnimate.localScale.y + animScale, rectToAnimate.localScale.z + animScale);
        LeanTween.scale(rectToAnimate, animScaleTo, 0.3f).setEase(LeanTweenType.easeInOutBack).setLoopCount(-1);
    }

    /// <summary>
    /// Reads the toggle rather than the parameter and stores 1 or 0. InitializSelection and
    /// InitializeMusicAndSound read that value back on the next menu load.
    /// </summary>
    public void SetVibrationValue(bool value) {
        Debug.Log("Vibration=" + value);
        if (vibrationToggle.isOn) {
            SoundsManager.instance.PlayToggleClickSound();
            PlayerPrefs.SetInt("vibration", 1);
        } else {
            SoundsManager.instance.PlayToggleClickSound();
            PlayerPrefs.SetInt("vibration", 0);
        }
    }

    /// <summary>
    /// Opens only when connected with an open socket; otherwise the tap does nothing. The button
    /// stays disabled until HideLeaderboardUI, which prevents repeated requests while the panel is
    /// open.
    /// </summary>
    public void ShowLeaderboardUI() {
        if (NPBinding.NetworkConnectivity.IsConnected) {
            if (MultiplayerManager.instance.IsSocketAvailableAndOpen()) {
                leaderBoardButton.interactable = false;
                MultiplayerManager.instance.GetLeaderboard();
                canvasLeaderboard.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Re-enables the button and clears the loaded rows, so the next open starts from an empty
    /// list.
    /// </summary>
    public void HideLeaderboardUI() {
        leaderBoardButton.interactable = true;
        ScrollContentManager.instance.RemoveAllItems();
        canvasLeaderboard.SetActive(false);
    }

    /// <summary>
    /// Sends a Facebook app request with only the message set; the callback just logs the raw
    /// result.
    /// </summary>
    public void FBRequest() {
        FB.AppRequest(
            "Come and play CALTEFEN King! a real king of board game",
            null,
            null,
            null,
            null,
            null,
            null,
            delegate (IAppRequestResult result) {
                Debug.Log(result.RawResult);
            }
        );
    }
}
