/*
 * Runs the in-game interface of a cowry-throwing board game. It sets up the board, seat
 * indicators, dice, highlighters and name labels, animates throws, and fills and shows the ranking
 * and result panels. Awake hides the panels and publishes the static instance. Start calls
 * PlayerColorSelction, which rotates the board and reorders the per-seat arrays for the chosen
 * color, and then copies the two-player variants over them. Other scripts call in through
 * instance: throws go through PlayDiceAnimation, finishes through Win, and exits through LeaveGame
 * or GameOverFromServer, and the result panel opens either through WinUI after a 0.2 s delay or
 * directly. Player count, game type, names, stake, vibration, music and sound live in PlayerPrefs,
 * and GameType 3 sends calls to the multiplayer, timer and chat managers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{

    /// <summary>
    /// Singleton handle assigned in Awake; other scripts reach this component only through it, so
    /// if several UIManagers wake, the last one assigned wins.
    /// </summary>
    public static UIManager instance;
    //Board
    public Transform gameBoardTransform;
    public Transform[] playersIndicatorsTransform;
    /// <summary>
    /// World positions of the four seats in fixed board order; PlayerColorSelction moves the
    /// indicator objects onto them by a rotated index.
    /// </summary>
    public Vector3[] indicatersBasePositions;
    /// <summary>
    /// Per-player dice renderers indexed by player; PlayerColorSelction refills it for B, G and Y,
    /// and Start overwrites it with tempdice in two-player games.
    /// </summary>
    public SpriteRenderer[] dice;
    /// <summary>
    /// Two-player ordering of the dice; PlayerColorSelction fills it with entries 1 and 2 swapped
    /// relative to dice, so after Start copies it in, player index 1 uses the seat two places from
    /// player 0.
    /// </summary>
    public SpriteRenderer[] tempdice;
    /// <summary>
    /// Source dice in fixed board order, read by PlayerColorSelction with an offset that depends on
    /// the color.
    /// </summary>
    public SpriteRenderer[] tmepVirtualDice;
    /// <summary>
    /// Scratch array of four that holds the rotated dice before they are copied into dice.
    /// </summary>
    private SpriteRenderer[] virtualDice = new SpriteRenderer[4];
    public GameObject[] tempVirtualIndicater;
    /// <summary>
    /// Scratch array of four that holds the rotated indicators before they are copied into
    /// playerIndicaters.
    /// </summary>
    private GameObject[] virtualIndicater = new GameObject[4];
    public GameObject[] playerIndicaters;
    /// <summary>
    /// Two-player ordering of the indicators, with entries 1 and 2 swapped like tempdice.
    /// </summary>
    public GameObject[] tempplayerIndicaters;
    /// <summary>
    /// Face sprites, where face n is stored at index n - 1 (see PlayDiceAnim).
    /// </summary>
    public Sprite[] diceSprite;
    public Sprite[] diceAnimSprites;
    /// <summary>
    /// Per-player status labels that show WON, LEFT or TIMEOUT; Start hides them, and Win and Left
    /// turn them on.
    /// </summary>
    public Text[] playerWonText;
    public Text[] tempplayerWonText;
    public Image[] playerWonImage;
    public Image[] tempPlayerWonImage;
    public GameObject winPanel;
    public GameObject winChildPanel;
    public Text winText;
    public GameObject homeButton;
    /// <summary>
    /// Its four children are the seat highlighters; it is rotated with the board, and
    /// PlayerColorSelction reads its children to rebuild highlighter.
    /// </summary>
    public Transform highlighterParent;
    /// <summary>
    /// Board sprites for the color codes R, B, G and Y at indices 0 to 3.
    /// </summary>
    public Sprite[] rbgyBoard;
    /// <summary>
    /// Per-player turn highlighters; PlayerHighlighter keeps exactly one of them active.
    /// </summary>
    public GameObject[] highlighter;
    /// <summary>
    /// Two-player ordering of the highlighters, with entries 1 and 2 swapped like tempdice.
    /// </summary>
    public GameObject[] tempHighlighter;
    public GameObject escapePanel;
    public GameObject escapeChildPanel;
    public Text escapeText;
    /// <summary>
    /// Set true by WinUI, by the GameType 3 branch of LeaveGame and by GameOverFromServer; nothing
    /// here sets it back to false.
    /// </summary>
    public bool gameOver;

    int firstWinner = 11;
    private int counterWin;


    private string[] winStatus = new string[4] { "Player 1 Won", "Player 2 Won", "Player 3 Won", "Player 4 Won" };
    public bool isLiveUserWon;
    /// <summary>
    /// Player indices in finishing order; Win appends to it, AddRemainingNumberToList appends the
    /// last remaining player, and LeaveGame and RemainingWinners read it.
    /// </summary>
    private List<int> winnerList = new List<int>();
    private bool isLeft;
    /// <summary>
    /// Stake used for the GameType 3 reward; it starts at 100 until LeaveGame loads gamecoin, and
    /// because it is static it keeps its value across scene loads.
    /// </summary>
    private static int coins = 100;



    //ScoreAnim
    [Header ("Score Anim")]
    public RectTransform startAnimRect;
    public RectTransform stopAnimRect;
    public RectTransform parentRect;
    public GameObject scorePanel;
    public Text scoreText;
    public Text scorGotText;
    public Image imagePrefab;
    public Image coinImage;
    /// <summary>
    /// Sized by Start to the player count and indexed by player index; Win and LeaveGame index it
    /// with winnerList entries, so it must hold a name for every index they use.
    /// </summary>
    private string[] playerNames;

    [Header("Winner Rank List")]
    public GameObject[] winnerListParent;
    public Text[] playerNameTexts;
    public Text[] tempplayerNameTexts;
    public RectTransform trophyImage;
    [Header("Multiplayer")]
    public GameObject loadingPanel;
    public GameObject chatPanel;
    public Button chatButton;
    public GameObject emojiPanel;
    public Button emojiButton;
    public Button infoButton;
    public GameObject panelRoomNotFound;

    [Header("Player Stats")]
    public GameObject _playerStatsPanel;
    public RawImage _dpImage;
    public Text _unameText;
    public Text _userLevelText;
    public Text _winCount;
    public Text _lostCount;
    public Text _coinCount;
    public RawImage _dpPlayer;
    public RawImage _dpOpponent;

    [Header("Setting & Info")]
    public GameObject _settingPanel;
    public GameObject _settingChildPanel;
    public GameObject _infoPanel;
    public Toggle vibrationToggle;
    public Image musicImage;
    public Image soundImage;
    public Sprite soundOffSprite;
    public Sprite soundOnSprite;
    public Sprite musicOffSprite;
    public Sprite musicOnSprite;
    /// <summary>
    /// Rows of the info panel that OpenInfoPanel fills with stake-based amounts.
    /// </summary>
    public GameObject[] roomCoinsField;

    [Header("CALTEFEN")]
    public SpriteRenderer[] _spriteHolder;
    /// <summary>
    /// Throw frames; both cowry coroutines play them from the last index down to index 1.
    /// </summary>
    public Sprite[] _cowrySpriteSheet;
    public Sprite topCowrySprite;
    public Sprite bottomCowrySprite;
    public Transform decoratorsParentTransform;
    public Image cowryTableImage;
    /// <summary>
    /// Table sprites, selected through GlobalStorage.cowryTableColorIndex for the current player.
    /// </summary>
    public Sprite[] cowryTableSprites;

    /// <summary>
    /// Pieces of the share message that ShareWithFriends joins in an order that depends on the
    /// platform.
    /// </summary>
    string shareHeader = "CALTEFEN : Play and recall your childhood memory.";
    string playLink = "https://play.google.com/store/apps/details?id=com.game.caltefen.king";
    string appLink = "https://itunes.apple.com/us/app/caltefen-king/id1342089985?ls=1&mt=8";

    private void Awake()
    {
        // Assigned in Awake so that the Start methods of other scripts can already use
        // UIManager.instance.
        instance = this;

        // Every overlay starts hidden, however it was left in the scene, so the first Escape press
        // finds nothing open.
        winPanel.SetActive(false);
        homeButton.SetActive(false);
        escapePanel.SetActive(false);

        loadingPanel.SetActive(false);
        panelRoomNotFound.SetActive(false);
        _settingPanel.SetActive(false);
        _infoPanel.SetActive(false);
        chatPanel.SetActive(false);

        chatButton.gameObject.SetActive(false);
        emojiPanel.SetActive(false);
        emojiButton.gameObject.SetActive(false);
        infoButton.gameObject.SetActive(false);

        scorGotText.enabled = false;
        coinImage.enabled = false;
        scorePanel.SetActive(false);
        _playerStatsPanel.SetActive(false);

        // Runs on the highlighter array as assigned in the inspector, because PlayerColorSelction
        // only reorders it later in Start.
        DisablePlayerHighlighter();

        // A stored value of 1 turns the toggle on and any other stored value turns it off; a
        // missing key defaults to on and writes 1 so that later reads find it.
        if (PlayerPrefs.HasKey("vibration"))
        {
            if (PlayerPrefs.GetInt("vibration") == 1)
            {
                vibrationToggle.isOn = true;
            }
            else
            {
                vibrationToggle.isOn = false;
            }

        }
        else
        {
            vibrationToggle.isOn = true;
            PlayerPrefs.SetInt("vibration", 1);
        }
    }

    private void Start()
    {
        // Must run before the copies below, because it rewrites tempdice, tempplayerIndicaters and
        // tempHighlighter, which are then copied over the main arrays.
        PlayerColorSelction();
        if (PlayerPrefs.GetInt("NoOfPlayers") == 2)
        {
            // Array.Copy writes references into the existing arrays, so the targets keep their
            // length and need at least as many slots as the source. After the copies, every
            // per-player lookup for index 1 hits the swapped seat.
            System.Array.Copy(tempdice, dice, tempdice.Length);
            System.Array.Copy(tempplayerWonText, playerWonText, tempplayerWonText.Length);
            System.Array.Copy(tempplayerIndicaters, playerIndicaters, tempplayerIndicaters.Length);
            System.Array.Copy(tempHighlighter, highlighter, tempHighlighter.Length);
            System.Array.Copy(tempPlayerWonImage, playerWonImage, playerWonImage.Length);


            // With two players, only indicators 0 and 1 stay visible.
            playerIndicaters[2].SetActive(false);
            playerIndicaters[3].SetActive(false);
        }
        if (PlayerPrefs.GetInt("NoOfPlayers") == 3)
        {
            playerIndicaters[3].SetActive(false);
        }
        
        // Loops over playerWonText.Length, so playerWonImage must be at least as long.
        for (int i = 0; i < playerWonText.Length; i++)
        {
            playerWonText[i].enabled = false;
            playerWonImage[i].enabled = false;
        }

        // In GameType 3 the chat, emoji and info buttons appear, and the second child under each
        // die's parent is hidden.
        if (PlayerPrefs.GetInt("GameType") == 3)
        {
            chatButton.gameObject.SetActive(true);
            emojiButton.gameObject.SetActive(true);
            infoButton.gameObject.SetActive(true);
            for (int i = 0; i < dice.Length; i++)
            {
                dice[i].transform.parent.transform.GetChild(1).gameObject.SetActive(false);

            }

        }
        
        if (PlayerPrefs.GetInt("GameType") == 1)
        {
            // GameType 1 only fills names for 2 or 4 players.
            if(PlayerPrefs.GetInt("NoOfPlayers") == 2)
            {

                // The name labels get the same two-player swap as the dice, so the second name
                // lands on the seat that player 1 now uses.
                System.Array.Copy(tempplayerNameTexts, playerNameTexts, playerNameTexts.Length);

                playerNameTexts[2].enabled = false;
                playerNameTexts[3].enabled = false;

                playerNames = new string[2];

                playerNames[0] = PlayerPrefs.GetString("player1name");
                playerNames[1] = PlayerPrefs.GetString("player2name");

                playerNameTexts[0].text = playerNames[0];
                playerNameTexts[1].text = playerNames[1];
            }
            else if (PlayerPrefs.GetInt("NoOfPlayers") == 4)
            {
                playerNames = new string[4];

                playerNames[0] = PlayerPrefs.GetString("player1name");
                playerNames[1] = PlayerPrefs.GetString("player2name");
                playerNames[2] = PlayerPrefs.GetString("player3name");
                playerNames[3] = PlayerPrefs.GetString("player4name");

                playerNameTexts[0].text = playerNames[0];
                playerNameTexts[1].text = playerNames[1];
                playerNameTexts[2].text = playerNames[2];
                playerNameTexts[3].text = playerNames[3];
            }
        }
        else if (PlayerPrefs.GetInt("GameType") == 2 || PlayerPrefs.GetInt("GameType") == 3)
        {
            if (PlayerPrefs.GetInt("NoOfPlayers") == 2)
            {

                System.Array.Copy(tempplayerNameTexts, playerNameTexts, playerNameTexts.Length);

                playerNameTexts[2].enabled = false;
                playerNameTexts[3].enabled = false;

                playerNames = new string[2];

                playerNames[0] = PlayerPrefs.GetString("player1name");
                playerNames[1] = PlayerPrefs.GetString("player2name");

                playerNameTexts[0].text = playerNames[0];
                playerNameTexts[1].text = playerNames[1];

                // In GameType 3 with two players, the second label is turned upright and
                // right-aligned.
                if (PlayerPrefs.GetInt("GameType") == 3)
                {
                    playerNameTexts[1].rectTransform.localRotation = Quaternion.identity;
                    playerNameTexts[1].alignment = TextAnchor.MiddleRight;
                }
            }
            else if (PlayerPrefs.GetInt("NoOfPlayers") == 3)
            {
                // Three players: the fourth label is hidden, and no array swap is applied for this
                // count.
                playerNameTexts[3].enabled = false;

                playerNames = new string[3];

                playerNames[0] = PlayerPrefs.GetString("player1name");
                playerNames[1] = PlayerPrefs.GetString("player2name");
                playerNames[2] = PlayerPrefs.GetString("player3name");

                playerNameTexts[0].text = playerNames[0];
                playerNameTexts[1].text = playerNames[1];
                playerNameTexts[2].text = playerNames[2];
            }
            else if (PlayerPrefs.GetInt("NoOfPlayers") == 4)
            {
                playerNames = new string[4];

                playerNames[0] = PlayerPrefs.GetString("player1name");
                playerNames[1] = PlayerPrefs.GetString("player2name");
                playerNames[2] = PlayerPrefs.GetString("player3name");
                playerNames[3] = PlayerPrefs.GetString("player4name");

                playerNameTexts[0].text = playerNames[0];
                playerNameTexts[1].text = playerNames[1];
                playerNameTexts[2].text = playerNames[2];
                playerNameTexts[3].text = playerNames[3];

                // In GameType 3 with four players, label 2 gets the same upright, right-aligned
                // treatment.
                if (PlayerPrefs.GetInt("GameType") == 3)
                {
                    playerNameTexts[2].rectTransform.localRotation = Quaternion.identity;
                    playerNameTexts[2].alignment = TextAnchor.MiddleRight;
                }
            }
        }
        
        AdmobManager.instance.ShowInterstitial();
        // The table starts in player 0's color; PlayerHighlighter changes it on each turn.
        cowryTableImage.sprite = cowryTableSprites[GlobalStorage.instance.cowryTableColorIndex[0]];
    }

    private void Update()
    {
        // Acts only on Android, where Unity reports the hardware back button as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {

            if (Application.platform == RuntimePlatform.Android)
            {
                Escape();
            }
        }

    }


    public void RoomNotFound()
    {
        panelRoomNotFound.SetActive(true);
    }

    public void Escape()
    {
        // While the confirmation dialog is showing, the key is ignored, so the dialog must be
        // answered with Yes or No.
        if (!escapePanel.activeSelf)
        {
            // The confirmation opens only when no panel is open, and setting timeScale to 0 pauses
            // the game until Yes or No restores it. Otherwise one panel closes per press, in the
            // order win, chat, emoji, stats. When only the score, settings or info panel is open,
            // no branch matches and nothing happens.
            if (!scorePanel.activeSelf && !escapePanel.activeSelf && !winPanel.activeSelf && !chatPanel.activeSelf && !emojiPanel.activeSelf && !_playerStatsPanel.activeSelf && !_settingPanel.activeSelf && !_infoPanel.activeSelf)
            {
                escapeText.text = "Are you sure you want to go back ?";
                SoundsManager.instance.PlayUIButtonClickSound();
                Time.timeScale = 0;
                escapePanel.SetActive(true);
            }
            else if (winPanel.activeSelf)
            {
                ReturnBackToHome();
            }
            else if (chatPanel.activeSelf)
            {
                CloseChatPanel();
            }
            else if (emojiPanel.activeSelf)
            {
                CloseEmojiPanel();
            }
            else if (_playerStatsPanel.activeSelf)
            {
                HidePlayerStats();
            }
        }

    }

    public void Yes()
    {
        // Restored first because Escape set it to 0, and Time.timeScale is global, so it would
        // carry into the loaded scene.
        Time.timeScale = 1;

        // In GameType 3 before the local user has won, the player leaves the room and returns to
        // the menu. After a win, LeaveGame shows the local result instead of changing scene.
        if (PlayerPrefs.GetInt("GameType") == 3 && !isLiveUserWon)
        {
            LudoGameTimer.instance.ResetTimer();
            MultiplayerManager.instance.LeaveRoom();
            MultiplayerManager.instance.ClearRoomData();
            SceneManager.LoadScene("MENU");
            AdmobManager.instance.ShowInterstitial();
        }
        else if (PlayerPrefs.GetInt("GameType") == 3 && isLiveUserWon)
        {  LudoGameTimer.instance.ResetTimer();
            escapePanel.SetActive(false);
            LeaveGame();
        }
        else if (PlayerPrefs.GetInt("GameType") != 3)
        {
            SceneManager.LoadScene("MENU");
            AdmobManager.instance.ShowInterstitial();
        }
    }

    public void No()
    {
        Time.timeScale = 1;
        escapePanel.SetActive(false);
    }

    /// <summary>
    /// Only throws for seat 0 in GameType 3 are sent to the network. The turn highlight moves
    /// before the throw animates, and each cowry gets its own coroutine.
    /// </summary>
    public void PlayDiceAnimation(int playerindex,int[] cowryFaceArray)
    {
        if (PlayerPrefs.GetInt("GameType") == 3 && playerindex == 0)
        {
            MultiplayerManager.instance.SendDiceFace(cowryFaceArray);
        }
        PlayerHighlighter(playerindex);

        for (int i = 0; i < cowryFaceArray.Length; i++)
        {
            ThrowCowryAnim(i, cowryFaceArray[i]);
        }
    }

    //For Mock Game
    public void MockPlayDiceAnimation(int playerindex, int[] cowryFaceArray)
    {
        for (int i = 0; i < cowryFaceArray.Length; i++)
        {
            ThrowCowryAnim(i, cowryFaceArray[i]);
        }
    }

    /// <summary>
    /// Shows each animation frame for 0.05 s (10 frames take 0.5 s) and then the face sprite; for
    /// example, diceIndex 4 shows diceSprite[3]. Values above 6 leave the last animation frame
    /// showing.
    /// </summary>
    private IEnumerator PlayDiceAnim(int playerIndex, int diceIndex)
    {
        SoundsManager.instance.PlayDiceThrowSounds();
        for (int i = 0; i < diceAnimSprites.Length; i++)
        {
            dice[playerIndex].sprite = diceAnimSprites[i];
            yield return new WaitForSeconds(0.05f);
        }

        if (diceIndex <= 6)
        {
            dice[playerIndex].sprite = diceSprite[diceIndex - 1];
        }

    }

    /// <summary>
    /// A face value of 0 starts PlayCowryAnimationForTop and any other value starts
    /// PlayCowryAnimationForBotttom; both are coroutines on this component.
    /// </summary>
    public void ThrowCowryAnim(int cowrySpriteHolderIndexs,int cowryRandomValue)
    {
        if (cowryRandomValue == 0)
        {
            StartCoroutine(PlayCowryAnimationForTop(cowrySpriteHolderIndexs));
        }
        else
        {
            StartCoroutine(PlayCowryAnimationForBotttom(cowrySpriteHolderIndexs));
        }
        
    }

    /// <summary>
    /// Waits 0.1 s times the holder index so the throws land one after another (holder 3 starts at
    /// 0.3 s), then steps through the frames every 0.03 s and rests on bottomCowrySprite.
    /// </summary>
    IEnumerator PlayCowryAnimationForTop(int _spriteHolderIndex)
    {
        yield return new WaitForSeconds(0.1f * _spriteHolderIndex);
        SoundsManager.instance.PlayDiceThrowSounds();

        for (int i = _cowrySpriteSheet.Length - 1; i > 0; i--)
        {
            _spriteHolder[_spriteHolderIndex].sprite = _cowrySpriteSheet[i];
            yield return new WaitForSeconds(0.03f);
        }

        _spriteHolder[_spriteHolderIndex].sprite = bottomCowrySprite;
    }

    /// <summary>
    /// Same staggered frames as PlayCowryAnimationForTop, but it rests on topCowrySprite.
    /// </summary>
    IEnumerator PlayCowryAnimationForBotttom(int _spriteHolderIndex)
    {
        yield return new WaitForSeconds(0.1f * _spriteHolderIndex);
        SoundsManager.instance.PlayDiceThrowSounds();

        for (int i = _cowrySpriteSheet.Length - 1; i > 0; i--)
        {
            _spriteHolder[_spriteHolderIndex].sprite = _cowrySpriteSheet[i];
            yield return new WaitForSeconds(0.03f);
        }

        _spriteHolder[_spriteHolderIndex].sprite = topCowrySprite;
    }

    /// <summary>
    /// Turns the target on before turning the others off, which leaves exactly one highlighter
    /// active, and then switches the table sprite to that player's color index. playerIndex must be
    /// valid for both highlighter and cowryTableColorIndex.
    /// </summary>
    public void PlayerHighlighter(int playerIndex)
    {
        highlighter[playerIndex].SetActive(true);
        Debug.Log("Highlighter to disable = " + highlighter[playerIndex].name);
        for (int i = 0; i < highlighter.Length; i++)
        {
            if (playerIndex != i)
            {
                highlighter[i].SetActive(false);
            }
        }

        cowryTableImage.sprite = cowryTableSprites[GlobalStorage.instance.cowryTableColorIndex[playerIndex]];
    }

    /// <summary>
    /// Turns every highlighter off, leaving no seat marked.
    /// </summary>
    public void DisablePlayerHighlighter()
    {
        for (int i = 0; i < highlighter.Length; i++)
        {
            highlighter[i].SetActive(false);
        }
    }

    /// <summary>
    /// The isLeft parameter hides the field of the same name, so the field is left unchanged; true
    /// shows LEFT and false shows TIMEOUT.
    /// </summary>
    public void Left(int playerIndex,bool isLeft)
    {
        playerWonText[playerIndex].enabled = true;
        playerWonImage[playerIndex].enabled = true;
        if (isLeft)
        {
            playerWonText[playerIndex].text = "LEFT";
        }
        else
        {
            playerWonText[playerIndex].text = "TIMEOUT";
        }
    }

    public void Win(int playerIndex)
    {
        // The home button appears only when the local player (index 0) is the first to finish.
        if (winnerList.Count == 0 && playerIndex == 0)
        {
            SetActiveHomeButton();
        }
        winnerList.Add(playerIndex);
        playerWonText[playerIndex].enabled = true;
        playerWonImage[playerIndex].enabled = true;
        playerWonText[playerIndex].text = "WON";


        // The ranking is filled only when the finish count reaches the player count minus one (1
        // of 2, 2 of 3, 3 of 4); earlier calls only mark the label. In GameType 3, this method
        // does nothing beyond the label.
        if (PlayerPrefs.GetInt("GameType") == 1)
        {
            if(PlayerPrefs.GetInt("NoOfPlayers") == 2)
            {
                if (winnerList.Count == 1)
                {
                    winnerListParent[2].SetActive(false);
                    winnerListParent[3].SetActive(false);

                    // Row layout: child 1 takes the name, children 2 and 3 are hidden, and the
                    // status text in child 4 is disabled.
                    winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[0]];
                    winnerListParent[0].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    // Appends the one unfinished player so that winnerList[1] exists; for example,
                    // [1] becomes [1, 0].
                    winnerList = AddRemainingNumberToList(winnerList,2);

                    winnerListParent[1].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[1]];
                    winnerListParent[1].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    // Called by name after 0.2 s, so renaming WinUI would stop the call without a
                    // compile error.
                    Invoke("WinUI", 0.2f);
                }
            }
            else if(PlayerPrefs.GetInt("NoOfPlayers") == 4)
            {
                if (winnerList.Count == 3)
                {
                    winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[0]];
                    winnerListParent[0].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    winnerListParent[1].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[1]];
                    winnerListParent[1].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    winnerListParent[2].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[2]];
                    winnerListParent[2].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    // For example, [2, 0, 3] becomes [2, 0, 3, 1], and the last row shows
                    // playerNames[1].
                    winnerList = AddRemainingNumberToList(winnerList, 4);

                    winnerListParent[3].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[3]];
                    winnerListParent[3].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[3].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[3].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    Invoke("WinUI", 0.2f);
                }
            }
        }
        else if (PlayerPrefs.GetInt("GameType") == 2)
        {


            if (PlayerPrefs.GetInt("NoOfPlayers") == 2)
            {
                if(winnerList.Count == 1)
                {
                   winnerListParent[2].SetActive(false);
                   winnerListParent[3].SetActive(false);

                   winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[0]];
                   winnerListParent[0].transform.GetChild(2).gameObject.SetActive(false);
                   winnerListParent[0].transform.GetChild(3).gameObject.SetActive(false);
                   winnerListParent[0].transform.GetChild(4).GetComponent<Text>().enabled = false;

                   winnerList = AddRemainingNumberToList(winnerList,2);

                   winnerListParent[1].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[1]];
                   winnerListParent[1].transform.GetChild(2).gameObject.SetActive(false);
                   winnerListParent[1].transform.GetChild(3).gameObject.SetActive(false);
                   winnerListParent[1].transform.GetChild(4).GetComponent<Text>().enabled = false;

                   Invoke("WinUI", 0.2f);
                }        
            }
            else if(PlayerPrefs.GetInt("NoOfPlayers") == 3)
            {
                // With three players in GameType 2, the fourth row is hidden and the table fills
                // after two finishes.
                if (winnerList.Count == 2)
                {
                    winnerListParent[3].SetActive(false);

                    winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[0]];
                    winnerListParent[0].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(4).GetComponent<Text>().enabled = false;


                    winnerListParent[1].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[1]];
                    winnerListParent[1].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    winnerList = AddRemainingNumberToList(winnerList, 3);

                    winnerListParent[2].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[2]];
                    winnerListParent[2].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(4).GetComponent<Text>().enabled = false;


                    Invoke("WinUI", 0.2f);
                }
            }
            else if (PlayerPrefs.GetInt("NoOfPlayers") == 4)
            {
                if (winnerList.Count == 3)
                {
                    winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[0]];
                    winnerListParent[0].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    winnerListParent[1].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[1]];
                    winnerListParent[1].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    winnerListParent[2].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[2]];
                    winnerListParent[2].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    winnerList = AddRemainingNumberToList(winnerList, 4);

                    winnerListParent[3].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[3]];
                    winnerListParent[3].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[3].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[3].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    Invoke("WinUI", 0.2f);
                }
            }

        }
        else if (PlayerPrefs.GetInt("GameType") == 3)
        {

        }

    }


    /// <summary>
    /// Builds 0 to limit - 1, removes every finished index, and appends the first index that
    /// remains. Every call here passes the winnerList field, which the body also reads and appends
    /// to, so the returned list is that same object with one more entry. If no index remains,
    /// mainList[0] throws.
    /// </summary>
    public List<int> AddRemainingNumberToList(List<int> winnerlist,int limit)
    {
        List<int> mainList = new List<int>();

        for (int i = 0; i < limit; i++)
        {
            mainList.Add(i);
        }

        for (int i = 0; i < winnerlist.Count; i++)
        {
            mainList.Remove(winnerList[i]);
        }
        
        winnerList.Add(mainList[0]);
        return winnerlist;
    }

    /// <summary>
    /// Returns the unfinished indices in ascending order and leaves winnerList unchanged; for
    /// example, limit 4 with [2] gives [0, 1, 3].
    /// </summary>
    public List<int> RemainingWinners(List<int> winnerlist, int limit)
    {
        List<int> mainList = new List<int>();

        for (int i = 0; i < limit; i++)
        {
            mainList.Add(i);
        }

        for (int i = 0; i < winnerlist.Count; i++)
        {
            mainList.Remove(winnerList[i]);
        }

        return mainList;
    }

    public void OpponentLeftTextShow(string message)
    {
        winText.text = message;
        winText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Used as the end of the local ranking paths; in GameType 3 the turn timer stops, and
    /// otherwise the score panel is hidden.
    /// </summary>
    public void WinUI()
    {

        winPanel.SetActive(true);
        SoundsManager.instance.PlayUIButtonClickSound();
        UIRectScaleAnimations(trophyImage);
        if(PlayerPrefs.GetInt("GameType") == 3)
        {
            LudoGameTimer.instance.ResetTimer();
        }
        else
        {
            scorePanel.SetActive(false);
        }

        gameOver = true;
    }

    public void LeaveGame()
    {
        isLeft = true;
        // Loads the stake; PlayerPrefs returns 0 when gamecoin was never stored.
        coins = PlayerPrefs.GetInt("gamecoin");

       // In local games, the table is filled early when play ends before Win's finish count is
       // reached. Finished players come first in order, then the others in ascending index; for
       // example, four players with [2] give rows 2, 0, 1, 3. Counts not listed here show nothing.
       if (PlayerPrefs.GetInt("GameType") == 1)
        {
            if (PlayerPrefs.GetInt("NoOfPlayers") == 4)
            {
                if (winnerList.Count == 1)
                {
                    winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[0]];
                    winnerListParent[0].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    List<int> loserNameIndexs = RemainingWinners(winnerList, 4);

                    winnerListParent[1].transform.GetChild(1).GetComponent<Text>().text = playerNames[loserNameIndexs[0]];
                    winnerListParent[1].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    winnerListParent[2].transform.GetChild(1).GetComponent<Text>().text = playerNames[loserNameIndexs[1]];
                    winnerListParent[2].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    winnerListParent[3].transform.GetChild(1).GetComponent<Text>().text = playerNames[loserNameIndexs[2]];
                    winnerListParent[3].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[3].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[3].transform.GetChild(4).GetComponent<Text>().enabled = false;


                    Invoke("WinUI",0.2f);
                }
                else if (winnerList.Count == 2)
                {
                    winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[0]];
                    winnerListParent[0].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(4).GetComponent<Text>().enabled = false;


                    winnerListParent[1].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[1]];
                    winnerListParent[1].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    List<int> loserNameIndexs = RemainingWinners(winnerList, 4);

                    winnerListParent[2].transform.GetChild(1).GetComponent<Text>().text = playerNames[loserNameIndexs[0]];
                    winnerListParent[2].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    winnerListParent[3].transform.GetChild(1).GetComponent<Text>().text = playerNames[loserNameIndexs[1]];
                    winnerListParent[3].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[3].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[3].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    Invoke("WinUI", 0.2f);
                }
            }
        }
        else if (PlayerPrefs.GetInt("GameType") == 2)
        {
            if (PlayerPrefs.GetInt("NoOfPlayers") == 3)
            {
                if(winnerList.Count == 1)
                {
                   winnerListParent[3].SetActive(false);

                   winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[0]];
                   winnerListParent[0].transform.GetChild(2).gameObject.SetActive(false);
                   winnerListParent[0].transform.GetChild(3).gameObject.SetActive(false);
                   winnerListParent[0].transform.GetChild(4).GetComponent<Text>().enabled = false;

                   List<int> loserNameIndexs = RemainingWinners(winnerList, 3);

                   winnerListParent[1].transform.GetChild(1).GetComponent<Text>().text = playerNames[loserNameIndexs[0]];
                   winnerListParent[1].transform.GetChild(2).gameObject.SetActive(false);
                   winnerListParent[1].transform.GetChild(3).gameObject.SetActive(false);
                   // In GameType 2, the status text is turned on for the rows of unfinished
                   // players, while in GameType 1 it stays off.
                   winnerListParent[1].transform.GetChild(4).GetComponent<Text>().enabled = true;

                   winnerListParent[2].transform.GetChild(1).GetComponent<Text>().text = playerNames[loserNameIndexs[1]];
                   winnerListParent[2].transform.GetChild(2).gameObject.SetActive(false);
                   winnerListParent[2].transform.GetChild(3).gameObject.SetActive(false);
                   winnerListParent[2].transform.GetChild(4).GetComponent<Text>().enabled = true;

                   Invoke("WinUI", 0.2f);
                }
            }
            else if (PlayerPrefs.GetInt("NoOfPlayers") == 4)
            {
                if(winnerList.Count == 1)
                {
                    winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[0]];
                    winnerListParent[0].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    List<int> loserNameIndexs = RemainingWinners(winnerList, 4);

                    winnerListParent[1].transform.GetChild(1).GetComponent<Text>().text = playerNames[loserNameIndexs[0]];
                    winnerListParent[1].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(4).GetComponent<Text>().enabled = true;

                    winnerListParent[2].transform.GetChild(1).GetComponent<Text>().text = playerNames[loserNameIndexs[1]];
                    winnerListParent[2].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(4).GetComponent<Text>().enabled = true;

                    winnerListParent[3].transform.GetChild(1).GetComponent<Text>().text = playerNames[loserNameIndexs[2]];
                    winnerListParent[3].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[3].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[3].transform.GetChild(4).GetComponent<Text>().enabled = true;

                    Invoke("WinUI", 0.2f);
                }else if(winnerList.Count == 2)
                {
                    winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[0]];
                    winnerListParent[0].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[0].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    winnerListParent[1].transform.GetChild(1).GetComponent<Text>().text = playerNames[winnerList[1]];
                    winnerListParent[1].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[1].transform.GetChild(4).GetComponent<Text>().enabled = false;

                    List<int> loserNameIndexs = RemainingWinners(winnerList, 4);

                    winnerListParent[2].transform.GetChild(1).GetComponent<Text>().text = playerNames[loserNameIndexs[0]];
                    winnerListParent[2].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[2].transform.GetChild(4).GetComponent<Text>().enabled = true;

                    winnerListParent[3].transform.GetChild(1).GetComponent<Text>().text = playerNames[loserNameIndexs[1]];
                    winnerListParent[3].transform.GetChild(2).gameObject.SetActive(false);
                    winnerListParent[3].transform.GetChild(3).gameObject.SetActive(false);
                    winnerListParent[3].transform.GetChild(4).GetComponent<Text>().enabled = true;

                    Invoke("WinUI", 0.2f);
                }

            }
        }
        else if (PlayerPrefs.GetInt("GameType") == 3)
        {

            // GameType 3 opens the panels directly without WinUI's delay. The first winner gets
            // three times the stake and everyone else gets the stake; with gamecoin 100, that is
            // 300 or 100. Only the local user's row stays visible.
            LudoGameTimer.instance.ResetTimer();
            scorePanel.SetActive(true);
            gameOver = true;
            winPanel.SetActive(true);
            UIRectScaleAnimations(trophyImage);
            if(MultiplayerManager.instance.isIAMFirstWinner)
            {
                ScoreManager.instance.IncreaseCurrentScore((coins * 3));
                winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text = UserManager.instance.GetUserName();
                winnerListParent[0].transform.GetChild(3).GetComponent<Text>().text = (coins * 3).ToString();
                winnerListParent[0].transform.GetChild(4).GetComponent<Text>().enabled = false;

               
            }
            else
            {
                ScoreManager.instance.IncreaseCurrentScore(coins);
                winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text = UserManager.instance.GetUserName();
                winnerListParent[0].transform.GetChild(3).GetComponent<Text>().text = coins.ToString();
                winnerListParent[0].transform.GetChild(4).GetComponent<Text>().enabled = false;
            }

            for (int i = 1; i < winnerListParent.Length; i++)
            {
                winnerListParent[i].SetActive(false);
            }

            
        }

        // Room data is cleared after isIAMFirstWinner has decided the reward above.
        if(PlayerPrefs.GetInt("GameType") == 3)
        {
            MultiplayerManager.instance.ClearRoomData();
        }



    }

    /// <summary>
    /// Fills rows in the order of _roomRank and uses player_status as an index into status, so it
    /// must be 0 to 3. The list must have at least two entries for the credit check and no more
    /// entries than rows. Three-player counts open the panel without filling any rows.
    /// </summary>
    public void GameOverFromServer(List<RoomRank> _roomRank)
    {
        string[] status = { "Playing", "Win", "Left", "Timeout" };
        LudoGameTimer.instance.ResetTimer();
        scorePanel.SetActive(true);
        gameOver = true;
        winPanel.SetActive(true);
        UIRectScaleAnimations(trophyImage);

        if(PlayerPrefs.GetInt("NoOfPlayers") == 2)
        {
            winnerListParent[2].SetActive(false);
            winnerListParent[3].SetActive(false);

            for (int i = 0; i < _roomRank.Count; i++)
            {
                winnerListParent[i].transform.GetChild(1).GetComponent<Text>().text = _roomRank[i].user_name;
                winnerListParent[i].transform.GetChild(3).GetComponent<Text>().text = _roomRank[i].winning_coin.ToString();
                if(i == 0)
                {
                    winnerListParent[i].transform.GetChild(4).GetComponent<Text>().enabled = false;
                }
                else
                {
                    winnerListParent[i].transform.GetChild(4).GetComponent<Text>().text = status[_roomRank[i].player_status];
                }
            }
            // Credits the local user's winning_coin only when they are ranked first or second;
            // with four players, second place is credited only when the amount is above 0.
            if (_roomRank[0].user_id == UserManager.instance.GetUserID())
            {
                ScoreManager.instance.IncreaseCurrentScore(_roomRank[0].winning_coin);
            }
            else if (_roomRank[1].user_id == UserManager.instance.GetUserID())
            {
                ScoreManager.instance.IncreaseCurrentScore(_roomRank[1].winning_coin);
            }
        }
        else if(PlayerPrefs.GetInt("NoOfPlayers") == 4)
        {
            for (int i = 0; i < _roomRank.Count; i++)
            {
                winnerListParent[i].transform.GetChild(1).GetComponent<Text>().text = _roomRank[i].user_name;
                winnerListParent[i].transform.GetChild(3).GetComponent<Text>().text = _roomRank[i].winning_coin.ToString();
                if (i == 0)
                {
                    winnerListParent[i].transform.GetChild(4).GetComponent<Text>().enabled = false;
                }
                else
                {
                    winnerListParent[i].transform.GetChild(4).GetComponent<Text>().text = status[_roomRank[i].player_status];
                }
            }
            if (_roomRank[0].user_id == UserManager.instance.GetUserID())
            {
                ScoreManager.instance.IncreaseCurrentScore(_roomRank[0].winning_coin);
            }
            else if (_roomRank[1].user_id == UserManager.instance.GetUserID() && _roomRank[1].winning_coin > 0)
            {
                ScoreManager.instance.IncreaseCurrentScore(_roomRank[1].winning_coin);
            }
        }
        MultiplayerManager.instance.ClearRoomData();
    }
    public void ReturnBackToHome()
    {

        // The click sound plays before the scene load replaces this scene.
        SoundsManager.instance.PlayUIButtonClickSound();
        SceneManager.LoadScene("MENU");
        AdmobManager.instance.ShowInterstitial();
    }

    public void SetActiveHomeButton()
    {
        homeButton.SetActive(true);
    }

    /// <summary>
    /// R only changes the board sprite, and unknown codes change nothing, so the inspector arrays
    /// stay as they are. B, G and Y rotate the highlighters and decorators by -90, -180 or -270
    /// degrees and rotate the four-seat arrays by the matching offset.
    /// </summary>
    public void PlayerColorSelction()
    {
        switch (PlayerPrefs.GetString("PlayerColor"))
        {
            case "R":
                gameBoardTransform.gameObject.GetComponent<SpriteRenderer>().sprite = rbgyBoard[0];
                Debug.Log("PLAYER COLOR =  RED");
                break;
            case "B":
                Debug.Log("PLAYER COLOR =  BLUE");
                highlighterParent.Rotate(new Vector3(0f, 0f, -90f));
                decoratorsParentTransform.Rotate(new Vector3(0f, 0f, -90f));

                gameBoardTransform.gameObject.GetComponent<SpriteRenderer>().sprite = rbgyBoard[1];

                // For B, virtualDice[k] = tmepVirtualDice[(k + 3) mod 4], so seat 0 gets board
                // renderer 3; G uses (k + 2) mod 4, and Y uses (k + 1) mod 4.
                virtualDice[0] = tmepVirtualDice[3];
                virtualDice[1] = tmepVirtualDice[0];
                virtualDice[2] = tmepVirtualDice[1];
                virtualDice[3] = tmepVirtualDice[2];

                System.Array.Copy(virtualDice,dice, virtualDice.Length);

                // The two-player order swaps entries 1 and 2, which is what Start later copies
                // into dice.
                tempdice[0] = virtualDice[0];
                tempdice[1] = virtualDice[2];
                tempdice[2] = virtualDice[1];
                tempdice[3] = virtualDice[3];

                // Moves indicator (k + 3) mod 4 onto base position k, so the indicators follow the
                // same offset as the dice.
                tempVirtualIndicater[3].transform.position = indicatersBasePositions[0];
                tempVirtualIndicater[0].transform.position = indicatersBasePositions[1];
                tempVirtualIndicater[1].transform.position = indicatersBasePositions[2];
                tempVirtualIndicater[2].transform.position = indicatersBasePositions[3];


                virtualIndicater[0] = tempVirtualIndicater[3];
                virtualIndicater[1] = tempVirtualIndicater[0];
                virtualIndicater[2] = tempVirtualIndicater[1];
                virtualIndicater[3] = tempVirtualIndicater[2];

                System.Array.Copy(virtualIndicater, playerIndicaters, virtualIndicater.Length);

                tempplayerIndicaters[0] = virtualIndicater[0];
                tempplayerIndicaters[1] = virtualIndicater[2];
                tempplayerIndicaters[2] = virtualIndicater[1];
                tempplayerIndicaters[3] = virtualIndicater[3];

                // For B, highlighter[k] = child (k + 1) mod 4; G uses (k + 2) mod 4, and Y uses (k
                // + 3) mod 4, all read from the parent that was rotated above.
                highlighter[0] = highlighterParent.GetChild(1).gameObject;
                highlighter[1] = highlighterParent.GetChild(2).gameObject;
                highlighter[2] = highlighterParent.GetChild(3).gameObject;
                highlighter[3] = highlighterParent.GetChild(0).gameObject;

                // Two-player highlighter order, with entries 1 and 2 swapped like tempdice.
                tempHighlighter[0] = highlighterParent.GetChild(1).gameObject;
                tempHighlighter[1] = highlighterParent.GetChild(3).gameObject;
                tempHighlighter[2] = highlighterParent.GetChild(2).gameObject;
                tempHighlighter[3] = highlighterParent.GetChild(0).gameObject;

                break;
            case "G":
                Debug.Log("PLAYER COLOR =  GREEN");
                highlighterParent.Rotate(new Vector3(0f, 0f, -180f));
                decoratorsParentTransform.Rotate(new Vector3(0f, 0f, -180f));
                Debug.Log("ALERT GREEN");

                gameBoardTransform.gameObject.GetComponent<SpriteRenderer>().sprite = rbgyBoard[2];

                virtualDice[0] = tmepVirtualDice[2];
                virtualDice[1] = tmepVirtualDice[3];
                virtualDice[2] = tmepVirtualDice[0];
                virtualDice[3] = tmepVirtualDice[1];

                System.Array.Copy(virtualDice, dice, virtualDice.Length);

                tempdice[0] = virtualDice[0];
                tempdice[1] = virtualDice[2];
                tempdice[2] = virtualDice[1];
                tempdice[3] = virtualDice[3];

                tempVirtualIndicater[2].transform.position = indicatersBasePositions[0];
                tempVirtualIndicater[3].transform.position = indicatersBasePositions[1];
                tempVirtualIndicater[0].transform.position = indicatersBasePositions[2];
                tempVirtualIndicater[1].transform.position = indicatersBasePositions[3];

                virtualIndicater[0] = tempVirtualIndicater[2];
                virtualIndicater[1] = tempVirtualIndicater[3];
                virtualIndicater[2] = tempVirtualIndicater[0];
                virtualIndicater[3] = tempVirtualIndicater[1];

                System.Array.Copy(virtualIndicater, playerIndicaters, virtualIndicater.Length);

                tempplayerIndicaters[0] = virtualIndicater[0];
                tempplayerIndicaters[1] = virtualIndicater[2];
                tempplayerIndicaters[2] = virtualIndicater[1];
                tempplayerIndicaters[3] = virtualIndicater[3];




                highlighter[0] = highlighterParent.GetChild(2).gameObject;
                highlighter[1] = highlighterParent.GetChild(3).gameObject;
                highlighter[2] = highlighterParent.GetChild(0).gameObject;
                highlighter[3] = highlighterParent.GetChild(1).gameObject;

                tempHighlighter[0] = highlighterParent.GetChild(2).gameObject;
                tempHighlighter[1] = highlighterParent.GetChild(0).gameObject;
                tempHighlighter[2] = highlighterParent.GetChild(3).gameObject;
                tempHighlighter[3] = highlighterParent.GetChild(1).gameObject;

                break;
            case "Y":
                Debug.Log("PLAYER COLOR =  YELLOW");
                highlighterParent.Rotate(new Vector3(0f, 0f, -270f));
                decoratorsParentTransform.Rotate(new Vector3(0f, 0f, -270f));
                gameBoardTransform.gameObject.GetComponent<SpriteRenderer>().sprite = rbgyBoard[3];

                virtualDice[0] = tmepVirtualDice[1];
                virtualDice[1] = tmepVirtualDice[2];
                virtualDice[2] = tmepVirtualDice[3];
                virtualDice[3] = tmepVirtualDice[0];

                System.Array.Copy(virtualDice, dice, virtualDice.Length);

                tempdice[0] = virtualDice[0];
                tempdice[1] = virtualDice[2];
                tempdice[2] = virtualDice[1];
                tempdice[3] = virtualDice[3];

                tempVirtualIndicater[1].transform.position = indicatersBasePositions[0];
                tempVirtualIndicater[2].transform.position = indicatersBasePositions[1];
                tempVirtualIndicater[3].transform.position = indicatersBasePositions[2];
                tempVirtualIndicater[0].transform.position = indicatersBasePositions[3];

                virtualIndicater[0] = tempVirtualIndicater[1];
                virtualIndicater[1] = tempVirtualIndicater[2];
                virtualIndicater[2] = tempVirtualIndicater[3];
                virtualIndicater[3] = tempVirtualIndicater[0];

                System.Array.Copy(virtualIndicater, playerIndicaters, virtualIndicater.Length);

                tempplayerIndicaters[0] = virtualIndicater[0];
                tempplayerIndicaters[1] = virtualIndicater[2];
                tempplayerIndicaters[2] = virtualIndicater[1];
                tempplayerIndicaters[3] = virtualIndicater[3];



                highlighter[0] = highlighterParent.GetChild(3).gameObject;
                highlighter[1] = highlighterParent.GetChild(0).gameObject;
                highlighter[2] = highlighterParent.GetChild(1).gameObject;
                highlighter[3] = highlighterParent.GetChild(2).gameObject;

                tempHighlighter[0] = highlighterParent.GetChild(3).gameObject;
                tempHighlighter[1] = highlighterParent.GetChild(1).gameObject;
                tempHighlighter[2] = highlighterParent.GetChild(0).gameObject;
                tempHighlighter[3] = highlighterParent.GetChild(2).gameObject;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starts 2 units larger on every axis and shakes back over 1 s; for example, a scale of 1
    /// starts at 3 and settles at 1. The current scale is taken as the end value, so the rect must
    /// be at its resting scale when this is called.
    /// </summary>
    public void UIRectScaleAnimations(RectTransform rectToAnimate)
    {
        float sizeIncrement = 2f;
        Vector3 initScale = new Vector3(rectToAnimate.localScale.x + sizeIncrement, rectToAnimate.localScale.y + sizeIncrement, rectToAnimate.localScale.z + sizeIncrement);
        Vector3 finalScale = new Vector3(rectToAnimate.localScale.x, rectToAnimate.localScale.y, rectToAnimate.localScale.z);
        rectToAnimate.localScale = initScale;
        LeanTween.scale(rectToAnimate, finalScale, 1f).setEase(LeanTweenType.easeShake);
    }

    /// <summary>
    /// Adds a new legacy clip to the object's Animation component each time; the legacy Animation
    /// component plays only clips marked legacy. The scale runs from 0 to 1.1 at 0.3 s, to 0.9 at
    /// 0.4 s and to 1.0 at 0.5 s, on x and y only.
    /// </summary>
    public void AnimationPopUpPanel(GameObject goAnim)
    {

        Animation anim = goAnim.GetComponent<Animation>();

        AnimationCurve curve;

        AnimationClip clip = new AnimationClip();

        clip.legacy = true;

        Keyframe[] keys;
        keys = new Keyframe[4];
        keys[0] = new Keyframe(0.0f, 0.0f);
        keys[1] = new Keyframe(0.3f, 1.1f);
        keys[2] = new Keyframe(0.4f, 0.9f);
        keys[3] = new Keyframe(0.5f, 1.0f);
        curve = new AnimationCurve(keys);

        clip.SetCurve("", typeof(Transform), "localScale.x", curve);
        clip.SetCurve("", typeof(Transform), "localScale.y", curve);

        anim.AddClip(clip, clip.name);
        anim.Play(clip.name);
    }

    // MULTIPLAYER
    public void ActivateLoadingPanel()
    {
        // Outside GameType 3, this method does nothing.
        if (PlayerPrefs.GetInt("GameType") == 3)
        {
            SetTextOfConnectingDialog("Connecting");
            loadingPanel.SetActive(true);
        }


    }

    public void SetTextOfConnectingDialog(string displayText)
    {
        // The label is child 0 of the panel's child 1; changing that hierarchy breaks this lookup.
        loadingPanel.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = displayText;
    }
    public void DeactivateLoadingPanel()
    {
        if (PlayerPrefs.GetInt("GameType") == 3)
        {
            loadingPanel.SetActive(false);
        }
    }

    public void OpenChatPanel()
    {
        chatPanel.SetActive(true);
        // Pending chat messages are handled only after the panel is active.
        ChatManager.instance.HandlePendingMessage();
    }

    public void CloseChatPanel()
    {
        chatPanel.SetActive(false);
    }

    public void OpenEmojiPanel()
    {
        emojiPanel.SetActive(true);
    }

    public void CloseEmojiPanel()
    {
        emojiPanel.SetActive(false);
    }


    // PlayerStats
    public void PlayerDPClicked(int id)
    {
        Debug.Log("Clicked");
        // Fills the panel with the local player's data, using the static fields of
        // MultiplayerManager and the current score.
        _dpImage.texture = _dpPlayer.texture;
        _unameText.text = PlayerPrefs.GetString("player1name");
        _userLevelText.text = "Level : " + MultiplayerManager.PLAYER_LEVEL;
        _winCount.text = MultiplayerManager.PLAYER_WIN_COUNT;
        _lostCount.text = MultiplayerManager.PLAYER_LOST_COUNT;
        _coinCount.text = ScoreManager.instance.GetCurrentScore().ToString();
        _playerStatsPanel.SetActive(true);
    }

    public void OpponentDPClicked(int id)
    {

        if (PlayerPrefs.GetInt("NoOfPlayers") == 2)
        {
            if (id == 2)
            {
                id = 1;
            }
        }

        Debug.Log("Clicked" + id);
        _dpImage.texture = _dpOpponent.texture;
        _unameText.text = PlayerPrefs.GetString("player2name");
        _playerStatsPanel.SetActive(true);
    }

    public void DpClicked(int id)
    {

        // With two players, seat 2 stands for player index 1, matching the two-player swap applied
        // in Start. The id is then mapped through currentPlayerTurnMap to an entry in roomPlayers.
        if(PlayerPrefs.GetInt("NoOfPlayers") == 2)
        {
            if(id == 2)
            {
                id = 1;
            }
        }

        

        Debug.Log("Clicked" + id);
        _dpImage.texture = GameBoardManager.instance.GetLocalPlayerDP(id);
        _unameText.text = MultiplayerManager.instance.roomPlayers[MultiplayerManager.instance.currentPlayerTurnMap[id]].userName;
        _userLevelText.text = "Level : " + MultiplayerManager.instance.roomPlayers[MultiplayerManager.instance.currentPlayerTurnMap[id]].gameLevel;
        _winCount.text = MultiplayerManager.instance.roomPlayers[MultiplayerManager.instance.currentPlayerTurnMap[id]].winCount.ToString();
        _lostCount.text = MultiplayerManager.instance.roomPlayers[MultiplayerManager.instance.currentPlayerTurnMap[id]].lostCount.ToString();
        _coinCount.text = MultiplayerManager.instance.roomPlayers[MultiplayerManager.instance.currentPlayerTurnMap[id]].userCoin.ToString();
        _playerStatsPanel.SetActive(true);
    }

    public void HidePlayerStats()
    {
        _playerStatsPanel.SetActive(false);
    }

    // Share With Friends
    public void ShareWithFriends()
    {
        
        SoundsManager.instance.PlayUIButtonClickSound();
        // The link for the current platform comes first; on any other platform, nothing is shared.
        if (Application.platform == RuntimePlatform.Android)
        {
            ShareBunch.GetInstance().ShareText(shareHeader + " Download for Android - " + playLink + " Download for iPhone - " + appLink);
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ShareBunch.GetInstance().ShareText(shareHeader + " Download for iPhone - " + appLink + " Download for Android - " + playLink);
        }

    }


    // Game Setting 
    public void Setting()
    {
        // The icons are initialized before the panel shows, so they match the stored preferences.
        InitializeMusicAndSound();
        _settingPanel.SetActive(true);
        AnimationPopUpPanel(_settingChildPanel);
    }

    public void CloseSetting()
    {
        _settingPanel.SetActive(false);
    }

    public void OpenInfoPanel()
    {
        // Shows the stake. With two players, field 1 shows twice the stake and field 2 is hidden;
        // with four players, field 1 shows three times the stake and field 2 shows the stake
        // (gamecoin 50 gives 100, or 150 and 50). Three players leave fields 1 and 2 unchanged.
        roomCoinsField[0].transform.GetChild(2).GetComponent<Text>().text = PlayerPrefs.GetInt("gamecoin").ToString();

        if (PlayerPrefs.GetInt("NoOfPlayers") == 2)
        {
            roomCoinsField[1].transform.GetChild(3).GetComponent<Text>().text = (PlayerPrefs.GetInt("gamecoin") * 2).ToString();
            roomCoinsField[2].SetActive(false);
        }
        else if (PlayerPrefs.GetInt("NoOfPlayers") == 4)
        {
            roomCoinsField[1].transform.GetChild(3).GetComponent<Text>().text = (PlayerPrefs.GetInt("gamecoin") * 3).ToString();
            roomCoinsField[2].transform.GetChild(3).GetComponent<Text>().text = PlayerPrefs.GetInt("gamecoin").ToString();
        }
        _infoPanel.SetActive(true);
    }

    public void CloseInfoPanel()
    {
        _infoPanel.SetActive(false);
    }


    

    /// <summary>
    /// Reads the toggle's isOn instead of the argument; both branches play the same click sound.
    /// </summary>
    public void SetVibrationValue(bool value)
    {
        Debug.Log(vibrationToggle.isOn);
        if (vibrationToggle.isOn)
        {
            SoundsManager.instance.PlayToggleClickSound();
            PlayerPrefs.SetInt("vibration", 1);
        }
        else
        {
            SoundsManager.instance.PlayToggleClickSound();
            PlayerPrefs.SetInt("vibration", 0);
        }
    }

    /// <summary>
    /// Missing keys default to on and are written; values 0 and 1 are written back unchanged, and
    /// any other value leaves the icon as it is. Only sound is passed on to SoundsManager here.
    /// </summary>
    public void InitializeMusicAndSound()
    {
        //Music

        if (!PlayerPrefs.HasKey("music"))
        {
            musicImage.sprite = musicOnSprite;
            PlayerPrefs.SetInt("music", 1);
        }
        else
        {

            if (PlayerPrefs.GetInt("music") == 0)
            {
                musicImage.sprite = musicOffSprite;
                PlayerPrefs.SetInt("music", 0);
            }
            else if (PlayerPrefs.GetInt("music") == 1)
            {
                musicImage.sprite = musicOnSprite;
                PlayerPrefs.SetInt("music", 1);
            }
        }

        //Sound

        if (!PlayerPrefs.HasKey("sound"))
        {
            soundImage.sprite = soundOnSprite;
            PlayerPrefs.SetInt("sound", 1);
            SoundsManager.instance.SoundOn();
        }
        else
        {

            if (PlayerPrefs.GetInt("sound") == 0)
            {
                soundImage.sprite = soundOffSprite;
                PlayerPrefs.SetInt("sound", 0);
                SoundsManager.instance.SoundOff();

            }
            else if (PlayerPrefs.GetInt("sound") == 1)
            {
                soundImage.sprite = soundOnSprite;
                PlayerPrefs.SetInt("sound", 1);
                SoundsManager.instance.SoundOn();
            }
        }

    }

    /// <summary>
    /// Flips music between 0 and 1; a missing key reads as 0, so the first press turns it on. Any
    /// other value only plays the click sound.
    /// </summary>
    public void Music()
    {
        SoundsManager.instance.PlayUIButtonClickSound();

        if (PlayerPrefs.GetInt("music") == 1)
        {
            musicImage.sprite = musicOffSprite;
            PlayerPrefs.SetInt("music", 0);
        }
        else if (PlayerPrefs.GetInt("music") == 0)
        {
            musicImage.sprite = musicOnSprite;
            PlayerPrefs.SetInt("music", 1);
        }
    }

    /// <summary>
    /// Flips sound between 0 and 1 the same way as Music and passes the new state to SoundsManager.
    /// </summary>
    public void Sound()
    {
        SoundsManager.instance.PlayUIButtonClickSound();

        if (PlayerPrefs.GetInt("sound") == 1)
        {
            soundImage.sprite = soundOffSprite;
            PlayerPrefs.SetInt("sound", 0);
            SoundsManager.instance.SoundOff();

        }
        else if (PlayerPrefs.GetInt("sound") == 0)
        {
            soundImage.sprite = soundOnSprite;
            PlayerPrefs.SetInt("sound", 1);
            SoundsManager.instance.SoundOn();
        }
    }

    

}
