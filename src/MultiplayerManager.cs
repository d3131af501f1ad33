/*
 * Keeps one persistent Socket.IO connection to the game server and routes all online traffic over
 * it: the login session, user data, matchmaking and friend rooms, dice and token moves, turns,
 * timeouts, wins, chat, emoji and the leaderboard. CreateSocketConnection builds the manager with
 * its connection-level handlers. A first connect adds the session and friend-room handlers and
 * resumes a stored login, while a reconnect during a game asks the server for the room state. Room
 * handlers are added by the three room entry points and removed by ClearRoomData. Incoming
 * messages name server peer ids, which currentPlayerTurnMap turns into local seat indexes for the
 * board, UI and chat; outgoing messages carry the PEER_ID, ROOM_ID and USER_ID held in static
 * fields.
 */
using System;
using System.Collections.Generic;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;

public class MultiplayerManager : MonoBehaviour
{
    /// <summary>
    /// Must be set before CreateSocketConnection, which builds a Uri from it for every new
    /// SocketManager.
    /// </summary>
    public static string SERVER_URL;

    /// <summary>
    /// In milliseconds; CreateSocketConnection turns 3000 into a three-second TimeSpan for
    /// ReconnectionDelay.
    /// </summary>
    int RECONNECT_DELAY = 3000;
    /// <summary>
    /// Passed as SocketOptions.ReconnectionAttempts, the number of retries before the manager stops
    /// reconnecting.
    /// </summary>
    int RECONNECT_ATTEMP = 10000;

    /// <summary>
    /// Codes stored in RoomPlayers.playerStatus; PreviousRoomFound compares the server's
    /// player_status against these same numbers, so they must match the server's codes.
    /// </summary>
    int STATUS_WIN = 1;
    int STATUS_LEFT = 2;
    int STATUS_TIMEOUT = 3;

    /// <summary>
    /// Both are replaced together in CreateSocketConnection. socketManagerRef stays non-null after
    /// CloseSocketConnection, so callers check IsOpen through IsSocketAvailableAndOpen, not null
    /// alone.
    /// </summary>
    SocketOptions socketOptionRef;
    SocketManager socketManagerRef;


    #region RECIEVE_CONST
    /// <summary>
    /// request_join, dice_send, token_send, token_reset and change_turn are only emitted;
    /// leave_room and win_game are emitted and also listened for in SubscribeRoomEvents; game_over
    /// is only listened for.
    /// </summary>
    string REQUEST_ROOM_CONST = "request_join";
    string DICE_SEND_CONST = "dice_send";
    string TOKENDATA_SEND_CONST = "token_send";
    string TOKENDATA_RESET_CONST = "token_reset";
    string LEAVE_ROOM_CONST = "leave_room";
    string CHANGE_TURN = "change_turn";
    string GAME_WIN_CONST = "win_game";
    string GAME_OVER_CONST = "game_over";
    #endregion RECIEVE_CONST

    #region EMIT_CONST
    /// <summary>
    /// Mostly names listened for; get_previous_room, add_user and get_userdata are emitted instead,
    /// and user_chat and user_emoji_id use the same name for sending and receiving.
    /// </summary>
    string GAME_STARTED_CONST = "game_start";
    string TURN_CHANGED_CONST = "turn_changed";
    string DICE_FACE_RECIEVE_CONST = "dice_recieved";
    string TOKEN_DATA_RECIEVE_CONST = "token_recieved";

    string USER_CONNECTED = "user_online";
    string GET_PREVIOUS_ROOM = "get_previous_room";
    string PREVIOUS_ROOM_FOUND = "previous_room_data";

    string TIMEOUT_DATA = "user_timeout";
    string TIMEOUT_COUNTER = "user_timeout_counter";

    string ADD_USER_CONSTANT = "add_user";
    string RECIEVE_TOKEN = "auth_token";
    string SESSION_DATA_RECIEVED = "session_expired";
    string GET_USER_DATA = "get_userdata";
    string USER_DATA_RECIEVD = "user_data";

    string USER_CHAT = "user_chat";
    string USER_EMOJI = "user_emoji_id";

    string ROOM_NOT_FOUND = "room_not_found";
    #endregion EMIT_CONST



    #region INITIAL_TURN_MAP
    /// <summary>
    /// Each map lists, by local seat index, the server peer id at that seat, and each starts with
    /// the peer it is chosen for, so seat 0 is the local player. Example: peer 2 of four uses
    /// {2,3,0,1}, which puts peer 0 at seat 2. Two-player rooms use only the first two entries.
    /// </summary>
    int[] twoPlayerMap_0 = { 0, 1, 2, 3 };
    int[] twoPlayerMap_1 = { 1, 0, 2, 3 };

    int[] fourPlayerMap_0 = { 0, 1, 2, 3 };
    int[] fourPlayerMap_1 = { 1, 2, 3, 0 };
    int[] fourPlayerMap_2 = { 2, 3, 0, 1 };
    int[] fourPlayerMap_3 = { 3, 0, 1, 2 };

    /// <summary>
    /// Assigned by reference to one of the maps above in StartMultiplayerGame. Until then it is all
    /// zeros, so Array.IndexOf finds peer 0 at seat 0 and gives -1 for any other peer. Seat-to-peer
    /// lookups index it; peer-to-seat lookups use Array.IndexOf.
    /// </summary>
    public int[] currentPlayerTurnMap = new int[4];
    #endregion INITIAL_TURN_MAP



    //Reference--------
    public static MultiplayerManager instance;
    /// <summary>
    /// Filled by StartMultiplayerGame in server order with peerID equal to the list index, so the
    /// Operate methods index it directly by peer id; ClearRoomData empties it.
    /// </summary>
    public List<RoomPlayers> roomPlayers;
    /// <summary>
    /// Appended to by GameOver and handed to the UI; ClearRoomData empties it between games.
    /// </summary>
    public List<RoomRank> roomRank;
    /// <summary>
    /// Profile cached by UserDataReceived and read by MockUserDataSetup.
    /// </summary>
    public CaltefenUser caltefenUser;

    //Reference--------

    public static int PEER_ID;
    /// <summary>
    /// Server peer id of the player on turn, not a seat; GetLocalTurn converts it.
    /// </summary>
    public static int TURN_ID;

    public static string ROOM_ID;
    public static string USER_ID;
    public static string USER_NAME;

    public static string PLAYER_WIN_COUNT;
    public static string PLAYER_LOST_COUNT;
    public static string PLAYER_LEVEL;

    int STATUS_PLAYING = 0;
    /// <summary>
    /// Faces from the latest dice message. TokenDataRecieved counts them for the move, so a token
    /// message is scored with whichever dice message arrived before it.
    /// </summary>
    static int[] lastDiceFace;
    /// <summary>
    /// Set by OnReConnect and cleared at the end of the next OnConnect, which reads it to tell a
    /// reconnect from a first connection.
    /// </summary>
    static bool isReconnected;
    static bool isManuallyLeft;
    static bool isUserDataRecieved;
    public static bool isGameOngoing;
    public static bool isServerUnderMaintenance;

    /// <summary>
    /// When true as user data arrives with the menu loaded, UserDataReceived clears it and calls
    /// HandlePendingClickOnline.
    /// </summary>
    public bool isOnlineButtonClicked;

    /// <summary>
    /// True when the local player's own win report made them the only winner so far; ClearRoomData
    /// resets it.
    /// </summary>
    public bool isIAMFirstWinner;

    /// <summary>
    /// Peer id of the first winner, set when a win brings the winner count to one, either in
    /// WinUserDataUpdateToServer or in OperateWinDataRecieved.
    /// </summary>
    public int firstWinnerIndex;
    /// <summary>
    /// Static flags outlive scene changes, so Awake resets them; DontDestroyOnLoad keeps this
    /// object, its socket and its handlers alive when MENU and MAIN swap.
    /// </summary>
    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        isReconnected = false;
        isUserDataRecieved = false;
        isIAMFirstWinner = false;
    }

    /// <summary>
    /// Initialise starts the native watcher whose change event OnEnable subscribed to.
    /// </summary>
    void Start()
    {
        NPBinding.NetworkConnectivity.Initialise();
        isManuallyLeft = false;
        isGameOngoing = false;
    }

    #region NETWORK_CALLBACKS
    /// <summary>
    /// Pairing OnEnable with OnDisable keeps the static event from calling into a disabled or
    /// destroyed instance.
    /// </summary>
    private void OnEnable()
    {
        NetworkConnectivity.NetworkConnectivityChangedEvent += NetworkConnectivityChangedEvent;
    }
    private void OnDisable()
    {
        NetworkConnectivity.NetworkConnectivityChangedEvent -= NetworkConnectivityChangedEvent;
    }

    /// <summary>
    /// Only UI and login steps react here; the socket retries on its own through its reconnection
    /// options. Going online refreshes the banner and, in MENU with nobody logged in and no open
    /// socket, restarts the Firebase fetch.
    /// </summary>
    void NetworkConnectivityChangedEvent(bool _isConnected)
    {
        if (_isConnected)
        {
            AdmobManager.instance.RequestBannerAgain();
            if (SceneManager.GetActiveScene().name == "MENU")
            {
                MenuHandler.instance.DeactivateInternetPanel();
                if (!UserManager.isUserLoggedIn && !IsSocketAvailableAndOpen())
                {
                    FirebaseManager.instance.FetchData();
                }
            }

            // On iOS the MAIN loading panel is hidden on reconnect of the network only if the
            // socket is already open again; otherwise it stays until OnReConnect hides it.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (SceneManager.GetActiveScene().name == "MAIN")
                {
                    if (UIManager.instance.loadingPanel.activeSelf)
                    {
                        if (IsSocketAvailableAndOpen()) UIManager.instance.DeactivateLoadingPanel();
                    }
                }
            }
        }
        else
        {
            if (SceneManager.GetActiveScene().name == "MAIN")
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    UIManager.instance.ActivateLoadingPanel();
                }
            }
            else
            {
                if (SceneManager.GetActiveScene().name == "MENU")
                {
                    // The internet panel appears only before login and without an open socket; a
                    // logged-in user keeps the menu while the socket retries.
                    if (!UserManager.isUserLoggedIn && !IsSocketAvailableAndOpen())
                    {
                        MenuHandler.instance.ActivateInternetPanel();
                        LoginManagement.instance.HideLoadingPanel();
                    }
                }
            }
        }
    }
    #endregion NETWORK_CALLBACKS


    #region SOCKET_FUNCTIONS

    /// <summary>
    /// Closing on quit also ends the manager's reconnection loop.
    /// </summary>
    private void OnApplicationQuit()
    {
        CloseSocketConnection();
    }

    /// <summary>
    /// Removes every handler first so nothing fires during teardown, then disconnects and closes
    /// the manager. The reference is kept, so a later CreateSocketConnection sees a closed socket
    /// and builds a new one.
    /// </summary>
    public void CloseSocketConnection()
    {
        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Off();
            socketManagerRef.Socket.Disconnect();
            socketManagerRef.Close();
        }
    }

    /// <summary>
    /// Copies id and name into the statics that room requests send; each room entry point calls it
    /// first.
    /// </summary>
    public void UserAuthentication()
    {
        USER_ID = UserManager.instance.GetUserID();
        USER_NAME = UserManager.instance.GetUserName();
    }

    /// <summary>
    /// Null means no connection was ever created; a closed socket on an existing manager covers
    /// both a closed manager and one still reconnecting.
    /// </summary>
    public bool IsSocketAvailableAndOpen()
    {
        if (socketManagerRef == null) return false;
        if (socketManagerRef.Socket.IsOpen) return true;
        return false;
    }

    /// <summary>
    /// Does nothing when the socket is open. Otherwise the new manager connects at once, retries
    /// every RECONNECT_DELAY ms up to RECONNECT_ATTEMP times, and gets only the SubscribeEvents
    /// handlers; session and room handlers come later from OnConnect and the room methods.
    /// </summary>
    public void CreateSocketConnection()
    {
        // An open socket is kept as it is. A closed one is closed for good, so it stops
        // reconnecting, and replaced by a new manager; the old handlers are not carried over,
        // which is why SubscribeEvents runs again.
        if (socketManagerRef != null && socketManagerRef.Socket.IsOpen == false)
        {
            CloseSocketConnection();
            Debug.Log("Creating socket connection");
            TimeSpan delay = TimeSpan.FromMilliseconds(RECONNECT_DELAY);
            socketOptionRef = new SocketOptions();
            socketOptionRef.ReconnectionAttempts = RECONNECT_ATTEMP;
            socketOptionRef.AutoConnect = true;
            socketOptionRef.ReconnectionDelay = delay;
            socketManagerRef = new SocketManager(new Uri(SERVER_URL), socketOptionRef);
            SubscribeEvents();
        }
        else if (socketManagerRef == null)
        {
            Debug.Log("Creating socket connection");
            TimeSpan delay = TimeSpan.FromMilliseconds(RECONNECT_DELAY);
            socketOptionRef = new SocketOptions();
            socketOptionRef.ReconnectionAttempts = RECONNECT_ATTEMP;
            socketOptionRef.AutoConnect = true;
            socketOptionRef.ReconnectionDelay = delay;
            socketManagerRef = new SocketManager(new Uri(SERVER_URL), socketOptionRef);
            SubscribeEvents();
        }
    }

    /// <summary>
    /// These lifecycle and leaderboard handlers stay for the life of this manager, across its
    /// reconnects.
    /// </summary>
    void SubscribeEvents()
    {
        //Register for SocketIOs's error events
        socketManagerRef.Socket.On("connect", OnConnect);
        socketManagerRef.Socket.On("reconnect", OnReConnect);
        socketManagerRef.Socket.On("reconnecting", OnReConnecting);
        socketManagerRef.Socket.On("reconnect_attempt", OnReConnectAttempt);
        socketManagerRef.Socket.On("reconnect_failed", OnReConnectFailed);

        socketManagerRef.Socket.On(SocketIOEventTypes.Disconnect, OnDisconnect);

        socketManagerRef.Socket.On(SocketIOEventTypes.Error, OnError);

        socketManagerRef.Socket.On("leaderboard", LeaderboardDataRecieved);
    }

    /// <summary>
    /// Three cases: a reconnect while a game is on emits get_previous_room, answered by
    /// PreviousRoomFound; a first connect adds the session and friend-room handlers and resumes the
    /// stored login; a reconnect with no game on changes nothing beyond the menu panels.
    /// </summary>
    void OnConnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Connected...");
        if (SceneManager.GetActiveScene().name == "MENU")
        {
            MenuHandler.instance.DeactivateInternetPanel();
            if (UserManager.isUserLoggedIn)
            {
                LoginManagement.instance.HideBothPanel();
            }
        }


        if (isReconnected && isGameOngoing)
        {
            UIManager.instance.SetTextOfConnectingDialog("Synchronizing");
            JSONObject jsonObject = new JSONObject();
            jsonObject.Add("room_id", ROOM_ID);
            jsonObject.Add("user_id", USER_ID);
            Debug.Log("REQUESTING_PREVIOUS_ROOM_DATA");
            socketManagerRef.Socket.Emit(GET_PREVIOUS_ROOM, jsonObject.ToString());
        }
        else if (!isReconnected)
        {
            // These stay registered on this socket across its reconnects, so this branch does not
            // add them again then.
            socketManagerRef.Socket.On(RECIEVE_TOKEN, UserTokenStringRecieved);
            socketManagerRef.Socket.On(SESSION_DATA_RECIEVED, UserSessionDataRecived);
            socketManagerRef.Socket.On(USER_DATA_RECIEVD, UserDataReceived);
            socketManagerRef.Socket.On("friend_room_code", RoomCodeRecieved);
            socketManagerRef.Socket.On("friend_error_response", ErrorCreatingCustomRoom);
            UserManager.instance.InitializeAlreadyLoginUser();
        }

        // Cleared on every connect, so the next connect counts as first unless OnReConnect sets it
        // again.
        isReconnected = false;
    }

    /// <summary>
    /// Dropping room state and room handlers first means later room events are ignored once the UI
    /// ends the game.
    /// </summary>
    void RoomNotFound(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Room not found...End Game here");

        ClearRoomData();

        UIManager.instance.RoomNotFound();
    }
    /// <summary>
    /// Called by CreateRoom, JoinRoomWithCode and JoinRoom before their request is emitted, so a
    /// quick game_start reply already has its handler.
    /// </summary>
    public void SubscribeRoomEvents()
    {

        socketManagerRef.Socket.On(GAME_STARTED_CONST, StartMultiplayerGame);
        socketManagerRef.Socket.On(GAME_OVER_CONST, GameOver);
        socketManagerRef.Socket.On(GAME_WIN_CONST, WinDataReceived);
        socketManagerRef.Socket.On(TURN_CHANGED_CONST, MultiplayerTurnChanged);
        socketManagerRef.Socket.On(DICE_FACE_RECIEVE_CONST, DiceFaceRecived);
        socketManagerRef.Socket.On(TOKEN_DATA_RECIEVE_CONST, TokenDataRecieved);
        socketManagerRef.Socket.On(PREVIOUS_ROOM_FOUND, PreviousRoomFound);
        socketManagerRef.Socket.On(TIMEOUT_DATA, TimeoutDataRecieved);
        socketManagerRef.Socket.On(TIMEOUT_COUNTER, TimeoutCounterRecieved);
        socketManagerRef.Socket.On(LEAVE_ROOM_CONST, ManuallyLeft);
        socketManagerRef.Socket.On(USER_CHAT, RecieveUserChat);
        socketManagerRef.Socket.On(USER_EMOJI, RecieveUserEmoji);

        socketManagerRef.Socket.On(ROOM_NOT_FOUND, RoomNotFound);
    }

    /// <summary>
    /// Off removes one name-and-method pair at a time, so this must list exactly the pairs of
    /// SubscribeRoomEvents.
    /// </summary>
    public void UnsubscribeRoomEvents()
    {

        socketManagerRef.Socket.Off(GAME_STARTED_CONST, StartMultiplayerGame);
        socketManagerRef.Socket.Off(GAME_OVER_CONST, GameOver);
        socketManagerRef.Socket.Off(GAME_WIN_CONST, WinDataReceived);
        socketManagerRef.Socket.Off(TURN_CHANGED_CONST, MultiplayerTurnChanged);
        socketManagerRef.Socket.Off(DICE_FACE_RECIEVE_CONST, DiceFaceRecived);
        socketManagerRef.Socket.Off(TOKEN_DATA_RECIEVE_CONST, TokenDataRecieved);
        socketManagerRef.Socket.Off(PREVIOUS_ROOM_FOUND, PreviousRoomFound);
        socketManagerRef.Socket.Off(TIMEOUT_DATA, TimeoutDataRecieved);
        socketManagerRef.Socket.Off(TIMEOUT_COUNTER, TimeoutCounterRecieved);
        socketManagerRef.Socket.Off(LEAVE_ROOM_CONST, ManuallyLeft);

        socketManagerRef.Socket.Off(USER_CHAT, RecieveUserChat);
        socketManagerRef.Socket.Off(USER_EMOJI, RecieveUserEmoji);

        socketManagerRef.Socket.Off(ROOM_NOT_FOUND, RoomNotFound);

    }

    /// <summary>
    /// Errors are only logged; no state or UI changes, so recovery is left to the reconnection
    /// options.
    /// </summary>
    void OnError(Socket socket, Packet packet, params object[] args)
    {
        Error error = args[0] as Error;

        switch (error.Code)
        {
            case SocketIOErrors.User:
                Debug.LogWarning("Exception in an event handler!");
                break;
            case SocketIOErrors.Internal:
                Debug.LogWarning("Internal error!" + error.ToString());
                break;
            default:
                Debug.LogWarning("server error!");
                break;
        }
    }

    /// <summary>
    /// The flag set here makes the following OnConnect request the previous room instead of
    /// re-adding session handlers.
    /// </summary>
    void OnReConnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Re-Connected...");
        isReconnected = true;
        if (SceneManager.GetActiveScene().name == "MAIN")
        {
            UIManager.instance.DeactivateLoadingPanel();
        }
        if (SceneManager.GetActiveScene().name == "MENU")
        {
            LoginManagement.instance.HideLoadingPanel();
        }
    }

    void OnReConnecting(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Re-Connecting...");
    }

    void OnReConnectAttempt(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Re-Connect Attempt...");
    }
    void OnReConnectFailed(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Re-ConnectFailed...");
    }
    /// <summary>
    /// In MAIN the loading panel stays until OnReConnect or the iOS connectivity check hides it.
    /// </summary>
    void OnDisconnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Disconnect...");
        if (SceneManager.GetActiveScene().name == "MAIN")
        {
            UIManager.instance.ActivateLoadingPanel();
        }

    }

    /// <summary>
    /// The packet text parses to a Socket.IO array of event name then payload; here the payload is
    /// just the timed-out peer id.
    /// </summary>
    void TimeoutDataRecieved(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Timeout of one user, one user will win");
        JSONNode jsonNode = JSON.Parse(packet.ToString());
        int peerID = jsonNode[1].AsInt;
        Debug.Log("TIMEOUT_Of_PEER_ID = " + peerID);

        OperateTimeoutDataRecieved(peerID);
    }

    /// <summary>
    /// Also replayed by PreviousRoomFound after a reconnect; UserLeft gets false here and true from
    /// OperateManuallyLeft.
    /// </summary>
    public void OperateTimeoutDataRecieved(int peerID)
    {
        // roomPlayers is indexed by peer id; UserLeft takes the local seat.
        roomPlayers[peerID].playerStatus = STATUS_TIMEOUT;
        GameBoardManager.instance.UserLeft(Array.IndexOf(currentPlayerTurnMap, peerID), false, peerID);
        isManuallyLeft = false;
    }

    void ManuallyLeft(Socket socket, Packet packet, params object[] args)
    {

        JSONNode jsonNode = JSON.Parse(packet.ToString());
        int peerID = jsonNode[1].AsInt;
        Debug.Log("MANUALLY_LEFT_PEER_ID = " + peerID);

        OperateManuallyLeft(peerID);
    }

    /// <summary>
    /// Same path as a timeout but marks STATUS_LEFT and passes true to UserLeft.
    /// </summary>
    public void OperateManuallyLeft(int peerID)
    {
        roomPlayers[peerID].playerStatus = STATUS_LEFT;
        GameBoardManager.instance.UserLeft(Array.IndexOf(currentPlayerTurnMap, peerID), true, peerID);
        isManuallyLeft = false;
    }
    /// <summary>
    /// Both board calls take the seat from the turn map. Example: with {1,0,2,3}, a counter of 2
    /// for peer 0 updates seat 1's indicator to 2.
    /// </summary>
    void TimeoutCounterRecieved(Socket socket, Packet packet, params object[] args)
    {
        JSONNode jsonNode = JSON.Parse(packet.ToString());
        JSONNode inputObject = jsonNode[1];
        int peerID = inputObject["peer_id"].AsInt;
        int numOfTimeout = inputObject["numoftimeout"].AsInt;
        Debug.Log("NO OF TIMEOUT =>" + numOfTimeout);
        GameBoardManager.instance.ShowTimeOutMessage(Array.IndexOf(currentPlayerTurnMap, peerID));
        GameBoardManager.instance.SetTimeoutIndicater(Array.IndexOf(currentPlayerTurnMap, peerID), numOfTimeout);
    }


    /// <summary>
    /// The reply is ignored unless its room_id matches ROOM_ID. For each player i, a peer id, it
    /// collects four token positions, restores the timeout indicator and replays left, timeout or
    /// win through the live Operate methods; then the board restores positions and the turn.
    /// </summary>
    void PreviousRoomFound(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Room found,resume game");

        JSONNode jsonNode = JSON.Parse(packet.ToString());

        JSONNode inputObject = jsonNode[1];



        if (ROOM_ID == inputObject["room_id"].Value)
        {
            int playerSize = inputObject["room_players_size"].AsInt;
            Debug.Log("RROM_SIZE =" + playerSize);
            // Rows are indexed by peer id, four positions each; row 1 holds token_0 to token_3 of
            // peer 1.
            int[][] playerTokenMapInput = new int[playerSize][];



            for (int i = 0; i < playerSize; i++)
            {
                playerTokenMapInput[i] = new int[4];
                for (int j = 0; j < 4; j++)
                {
                    playerTokenMapInput[i][j] = inputObject["userdata"][i]["token_" + j].AsInt;
                }
                GameBoardManager.instance.SetTimeoutIndicater(Array.IndexOf(currentPlayerTurnMap, i), inputObject["userdata"][i]["numoftimeout"].AsInt);
                // A player still playing matches none of the three codes and keeps its state.
                if (inputObject["userdata"][i]["player_status"] == STATUS_LEFT)
                {
                    OperateManuallyLeft(i);
                }
                else if (inputObject["userdata"][i]["player_status"] == STATUS_TIMEOUT)
                {
                    OperateTimeoutDataRecieved(i);
                }
                else if (inputObject["userdata"][i]["player_status"] == STATUS_WIN)
                {
                    OperateWinDataRecieved(i);
                }
            }



            Debug.Log("ARRAY_SIZE =" + playerTokenMapInput.Length);
            GameBoardManager.instance.RecoverPlayersPosition(playerTokenMapInput, PEER_ID);
            // TURN_ID stays a peer id; only the board call receives the converted seat.
            TURN_ID = inputObject["current_turn"].AsInt;
            GameBoardManager.instance.MultiplayerTurnSetup(Array.IndexOf(currentPlayerTurnMap, inputObject["current_turn"].AsInt));
            Debug.Log("TURN_PEER_ID =" + inputObject["current_turn"].AsInt);
        }
        else
        {
            Debug.Log("Wrong room found");
        }
    }

    /// <summary>
    /// The answer comes as friend_room_code to RoomCodeRecieved or friend_error_response to
    /// ErrorCreatingCustomRoom, both registered in OnConnect.
    /// </summary>
    public void CreateRoom(int roomCoin, int roomPlayerSize)
    {
        UserAuthentication();
        SubscribeRoomEvents();
        JSONObject jsonObject = new JSONObject();
        jsonObject.Add("room_coin_value", roomCoin);
        jsonObject.Add("user_id", USER_ID);
        jsonObject.Add("user_name", USER_NAME);
        jsonObject.Add("room_players_size", roomPlayerSize);



        socketManagerRef.Socket.Emit("friend_create_room", jsonObject.ToString());
        MenuHandler.instance.ShowCreatingRoomDialog("Creating room..");
    }

    private void RoomCodeRecieved(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Room Code Recieved" + packet.ToString());
        JSONNode jsonNode = JSON.Parse(packet.ToString());

        string roomCode = jsonNode[1].Value;

        MenuHandler.instance.RoomCodeRecieved(roomCode);

    }

    /// <summary>
    /// Same request shape as CreateRoom with a room code instead of coin and size; failures also
    /// reach ErrorCreatingCustomRoom.
    /// </summary>
    public void JoinRoomWithCode(string roomCode)
    {
        UserAuthentication();
        SubscribeRoomEvents();
        JSONObject jsonObject = new JSONObject();
        jsonObject.Add("room_code", roomCode);

        jsonObject.Add("user_id", USER_ID);
        jsonObject.Add("user_name", USER_NAME);
        
        socketManagerRef.Socket.Emit("friend_join_room", jsonObject.ToString());
        MenuHandler.instance.ShowCreatingRoomDialog("Joining room..");
    }

    /// <summary>
    /// Sends the bare user id, then drops local room data and the room handlers.
    /// </summary>
    public void RemoveFromCustomRoom() {
        Debug.Log("Remove custom room from server");
        socketManagerRef.Socket.Emit("friend_remove_join", USER_ID);
        ClearRoomData();
    }

    /// <summary>
    /// The payload is a message string for the user; ClearRoomData removes the room handlers
    /// CreateRoom or JoinRoomWithCode added.
    /// </summary>
    private void ErrorCreatingCustomRoom(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Error creating or Joining rooms" + packet.ToString());
        JSONNode jsonNode = JSON.Parse(packet.ToString());

        string data = jsonNode[1].Value;
        MenuHandler.instance.ShowErrorMessage(data);
        ClearRoomData();
    }
    /// <summary>
    /// Public matchmaking by coin value and room size; game_start is handled by
    /// StartMultiplayerGame.
    /// </summary>
    public void JoinRoom(int roomCoin, int roomPlayerSize)
    {
        UserAuthentication();
        SubscribeRoomEvents();
        JSONObject jsonObject = new JSONObject();
        jsonObject.Add("room_coin_value", roomCoin);
        jsonObject.Add("user_id", USER_ID);
        jsonObject.Add("user_name", USER_NAME);
        jsonObject.Add("room_players_size", roomPlayerSize);



        socketManagerRef.Socket.Emit(REQUEST_ROOM_CONST, jsonObject.ToString());
    }

    /// <summary>
    /// Each entry of the payload array becomes a RoomRank appended to roomRank, so the list relies
    /// on ClearRoomData to start empty.
    /// </summary>
    void GameOver(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("END multiplayer game" + packet.ToString());
        JSONNode jsonNode = JSON.Parse(packet.ToString());

        JSONNode inputObject = jsonNode[1];

        Debug.Log("WIN_RANK_JSON_NODE_COUNT" + inputObject.Count);
        for (int i = 0; i < inputObject.Count; i++)
        {
            roomRank.Add(new RoomRank(inputObject[i]["user_name"].Value, inputObject[i]["user_id"].Value, inputObject[i]["winning_coin"].AsInt, inputObject[i]["player_rank"].AsInt, inputObject[i]["player_status"].AsInt));
        }

        UIManager.instance.GameOverFromServer(roomRank);

    }

    /// <summary>
    /// Entry i of userdata becomes peer i. The local user is found by USER_ID to set PEER_ID and
    /// pick the map for 2 or 4 players; room_coin is stored under gamecoin, the room is joined and
    /// players and map go to the menu.
    /// </summary>
    void StartMultiplayerGame(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Start multiplayer games" + socket.ToString());
        JSONNode jsonNode = JSON.Parse(packet.ToString());

        JSONNode inputObject = jsonNode[1];

        Debug.Log("JSON_NODE_COUNT" + inputObject["userdata"].Count);

        PlayerPrefs.SetInt("gamecoin", inputObject["room_coin"].AsInt);

        for (int i = 0; i < inputObject["userdata"].Count; i++)
        {
            // Passing i as the peer id keeps list index and peer id equal for the Operate methods.
            roomPlayers.Add(new RoomPlayers(i, inputObject["userdata"][i]["user_id"].Value, inputObject["userdata"][i]["user_name"].Value, inputObject["userdata"][i]["numof_win"].AsInt, inputObject["userdata"][i]["numof_lose"].AsInt, inputObject["userdata"][i]["user_level"].AsInt, inputObject["userdata"][i]["user_coin"].AsInt, inputObject["userdata"][i]["login_type"].Value));
        }

        for (int i = 0; i < roomPlayers.Count; i++)
        {
            if (roomPlayers[i].userID == USER_ID)
            {
                PEER_ID = roomPlayers[i].peerID;
                Debug.Log("PEER_ID = " + PEER_ID);

                // Only 2 and 4 players have maps; any other count, or a peer id outside the map's
                // cases, keeps the previous map.
                switch (inputObject["userdata"].Count)
                {
                    case 2:
                        {
                            switch (PEER_ID)
                            {
                                case 0:
                                    {
                                        currentPlayerTurnMap = twoPlayerMap_0;
                                        break;
                                    }
                                case 1:
                                    {
                                        currentPlayerTurnMap = twoPlayerMap_1;
                                        break;
                                    }
                            }
                            break;
                        }
                    case 4:
                        {
                            switch (PEER_ID)
                            {
                                case 0:
                                    {
                                        currentPlayerTurnMap = fourPlayerMap_0;
                                        break;
                                    }
                                case 1:
                                    {
                                        currentPlayerTurnMap = fourPlayerMap_1;
                                        break;
                                    }
                                case 2:
                                    {
                                        currentPlayerTurnMap = fourPlayerMap_2;
                                        break;
                                    }
                                case 3:
                                    {
                                        currentPlayerTurnMap = fourPlayerMap_3;
                                        break;
                                    }
                            }
                            break;
                        }
                }
            }
        }

        Debug.Log(jsonNode.ToString());

        ROOM_ID = inputObject["room_id"].Value;

        // Sent after ROOM_ID is set, since ROOM_ID is its payload.
        socketManagerRef.Socket.Emit("subscribe_room", ROOM_ID);

        MenuHandler.instance.OnlineMPlayerNext(roomPlayers, currentPlayerTurnMap);

        // Reset to peer 0, so at the start IsMyTurn is true only for PEER_ID 0.
        TURN_ID = 0;
    }

    /// <summary>
    /// The payload is the new turn's peer id. Example: with {2,3,0,1}, TURN_ID 0 sets up seat 2.
    /// </summary>
    void MultiplayerTurnChanged(Socket socket, Packet packet, params object[] args)
    {

        JSONNode jsonNode = JSON.Parse(packet.ToString());

        TURN_ID = jsonNode[1].AsInt;
        Debug.Log("TURN_ID = " + TURN_ID);
        GameBoardManager.instance.MultiplayerTurnSetup(Array.IndexOf(currentPlayerTurnMap, TURN_ID));
    }

    /// <summary>
    /// Gives -1 if TURN_ID is not in the map.
    /// </summary>
    public int GetLocalTurn()
    {
        return Array.IndexOf(currentPlayerTurnMap, TURN_ID);
    }

    /// <summary>
    /// Compares server peer ids directly, so it needs no turn map.
    /// </summary>
    public bool IsMyTurn()
    {
        if (PEER_ID == TURN_ID) return true;
        return false;
    }

    /// <summary>
    /// dice_face is the string SendDiceFace built with GetStringOfIntArray; it is decoded back into
    /// lastDiceFace for the token message that follows.
    /// </summary>
    void DiceFaceRecived(Socket socket, Packet packet, params object[] args)
    {
        JSONNode jsonNode = JSON.Parse(packet.ToString());

        JSONNode inputObject = jsonNode[1];


        string cowryString = inputObject["dice_face"].Value;

        int peerID = inputObject["peer_id"].AsInt;

        lastDiceFace = TalbeNoUtilities.GetIntArrayOfString(cowryString);

        GameBoardManager.instance.PerformDiceThrowForMultiplayer(Array.IndexOf(currentPlayerTurnMap, peerID), lastDiceFace);


    }

    /// <summary>
    /// The move count is recomputed from the stored dice, not read from the message; token_value is
    /// passed on as received.
    /// </summary>
    void TokenDataRecieved(Socket socket, Packet packet, params object[] args)
    {
        JSONNode jsonNode = JSON.Parse(packet.ToString());

        JSONNode inputObject = jsonNode[1];

        int peerID = inputObject["peer_id"].AsInt;
        int tokenID = inputObject["token_id"].AsInt;
        int tokenValue = inputObject["token_value"].AsInt;

        GameBoardManager.instance.MultiplayerTokenDataRecived(Array.IndexOf(currentPlayerTurnMap, peerID), tokenID, TalbeNoUtilities.GetCountOfCowryFromIntArrays(lastDiceFace), tokenValue);

    }

    public void SendDiceFace(int[] cowryFaceArray)
    {
        JSONObject jsonObject = new JSONObject();
        jsonObject.Add("room_id", ROOM_ID);
        jsonObject.Add("peer_id", PEER_ID);
        jsonObject.Add("dice_face", TalbeNoUtilities.GetStringOfIntArray(cowryFaceArray));
        socketManagerRef.Socket.Emit(DICE_SEND_CONST, jsonObject.ToString());
    }

    /// <summary>
    /// Restarts the local turn timer before reporting the move.
    /// </summary>
    public void SendTokenData(int tokenId, int tokenPositions)
    {
        LudoGameTimer.instance.RestartTimer();
        JSONObject jsonObject = new JSONObject();
        jsonObject.Add("room_id", ROOM_ID);
        jsonObject.Add("peer_id", PEER_ID);
        jsonObject.Add("user_id", USER_ID);
        jsonObject.Add("token_id", tokenId);
        jsonObject.Add("token_value", tokenPositions);

        socketManagerRef.Socket.Emit(TOKENDATA_SEND_CONST, jsonObject.ToString());
    }

    /// <summary>
    /// playerId is a local seat, converted to a peer id. Example: local peer 1 of two has
    /// {1,0,2,3}, so resetting seat 1's token reports peer 0.
    /// </summary>
    public void SendTokenResetData(int playerId, int tokenId, int tokenPositions)
    {
        Debug.Log("TOKEN_RESET_DATA_SEND = " + currentPlayerTurnMap[playerId]);
        JSONObject jsonObject = new JSONObject();
        jsonObject.Add("room_id", ROOM_ID);
        jsonObject.Add("peer_id", currentPlayerTurnMap[playerId]);
        jsonObject.Add("token_id", tokenId);
        jsonObject.Add("token_value", tokenPositions);


        socketManagerRef.Socket.Emit(TOKENDATA_RESET_CONST, jsonObject.ToString());
    }

    /// <summary>
    /// Sends only room_id and peer_id under change_turn.
    /// </summary>
    public void SendTurnChangeRequest(bool isTimeout)
    {
        JSONObject jsonObject = new JSONObject();
        jsonObject.Add("room_id", ROOM_ID);
        jsonObject.Add("peer_id", PEER_ID);

        socketManagerRef.Socket.Emit(CHANGE_TURN, jsonObject.ToString());
    }

    /// <summary>
    /// Emits leave_room for the local peer; room data is not cleared here.
    /// </summary>
    public void LeaveRoom()
    {
        isManuallyLeft = true;
        JSONObject jsonObject = new JSONObject();
        jsonObject.Add("room_id", ROOM_ID);
        jsonObject.Add("peer_id", PEER_ID);

        socketManagerRef.Socket.Emit(LEAVE_ROOM_CONST, jsonObject.ToString());
    }



    /// <summary>
    /// Returns 1 for peer 0 and 0 for any other value, which fits two-player rooms.
    /// </summary>
    int GetOpponentPeerID(int peerID)
    {
        if (peerID == 0) return 1;
        else return 0;
    }

    /// <summary>
    /// Acts only for seat 0, the local player. The rank sent is one more than the players already
    /// marked as winners: one earlier winner gives rank 2. The own status is set after the emit so
    /// the count excludes self.
    /// </summary>
    public void WinUserDataUpdateToServer(int currentTurnIndex)
    {
        if (currentTurnIndex == 0)
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.Add("room_id", ROOM_ID);
            jsonObject.Add("peer_id", PEER_ID);

            int multiplayerRank = 1;

            for (int i = 0; i < roomPlayers.Count; i++)
            {
                if (roomPlayers[i].playerStatus == STATUS_WIN)
                {
                    multiplayerRank++;
                }

            }

            jsonObject.Add("player_rank", multiplayerRank);

            socketManagerRef.Socket.Emit(GAME_WIN_CONST, jsonObject.ToString());

            // currentPlayerTurnMap[0] is the own peer id, so this marks the local player.
            roomPlayers[currentPlayerTurnMap[currentTurnIndex]].playerStatus = STATUS_WIN;

            int winnerCount = 0;
            int winnerIndex=0;
            for (int i = 0; i < roomPlayers.Count; i++)
            {
                if (roomPlayers[i].playerStatus == STATUS_WIN)
                {
                    winnerCount++;
                    winnerIndex = i;
                }
            }

            // A count of one means the local player is the first winner; winnerIndex is then the
            // own peer id.
            if (winnerCount == 1)
            {
                isIAMFirstWinner = true;
                firstWinnerIndex = winnerIndex;
            }
        }
    }

    /// <summary>
    /// The payload is the bare peer id of the winner.
    /// </summary>
    void WinDataReceived(Socket socket, Packet packet, params object[] args)
    {
        JSONNode jsonNode = JSON.Parse(packet.ToString());
        int peerID = jsonNode[1].AsInt;
        Debug.Log("WIN_DATA_RECIVED = " + peerID);
        OperateWinDataRecieved(peerID);
    }

    /// <summary>
    /// Also called from PreviousRoomFound; unlike the local path it sets only firstWinnerIndex,
    /// never isIAMFirstWinner.
    /// </summary>
    public void OperateWinDataRecieved(int peerID)
    {

        // The status is kept by peer id; the UI takes the local seat index.
        roomPlayers[peerID].playerStatus = STATUS_WIN;

        UIManager.instance.Win(Array.IndexOf(currentPlayerTurnMap, peerID));

        int winnerCount = 0;
        int winnerIndex=0;

        for (int i = 0; i < roomPlayers.Count; i++)
        {
            if (roomPlayers[i].playerStatus == STATUS_WIN)
            {
                winnerCount++;
                winnerIndex = i;
            }
        }

        if (winnerCount == 1)
        {
            firstWinnerIndex = winnerIndex;
        }
    }

    /// <summary>
    /// Needs an existing socket manager, since UnsubscribeRoomEvents uses it. Empties ROOM_ID,
    /// players and ranks so the next StartMultiplayerGame or GameOver starts from empty lists; the
    /// socket and session handlers stay.
    /// </summary>
    public void ClearRoomData()
    {
        UnsubscribeRoomEvents();
        isGameOngoing = false;
        ROOM_ID = string.Empty;
        isIAMFirstWinner = false;
        roomPlayers.Clear();
        roomRank.Clear();
    }

    /// <summary>
    /// Sends the bare user id, not JSON, like friend_remove_join.
    /// </summary>
    public void RemoveFromMatchMaking() {
        socketManagerRef.Socket.Emit("remove_from_matchmaking", USER_ID);
    }
    #endregion SOCKET_FUNCTIONS


    #region SESSION_FUNCTIONS
    /// <summary>
    /// The token is saved before FetchUserData so that request can send it at once.
    /// </summary>
    void UserTokenStringRecieved(Socket socket, Packet packet, params object[] args)
    {
        JSONNode jsonNode = JSON.Parse(packet.ToString());

        string sessionString = jsonNode[1].Value;
        PlayerPrefs.SetString("USER_SESSION_TOKEN", sessionString);
        PlayerPrefs.SetInt("isUserAdded", 1);
        Debug.Log("LUDOLOG TOKEN_RECIEVED");
        FetchUserData();
    }

    /// <summary>
    /// In MAIN during a multiplayer game it returns to MENU, resets the timer and leaves the room,
    /// then logs out a second later via SessionExpiredInvocation; in MAIN outside multiplayer
    /// nothing happens; in other scenes it logs out at once.
    /// </summary>
    void UserSessionDataRecived(Socket socket, Packet packet, params object[] args)
    {
        if (SceneManager.GetActiveScene().name == "MAIN")
        {
            if (PlayerPrefs.GetInt("GameType") == ((int)GameType.MultiPlayer))
            {
                SceneManager.LoadScene("MENU");
                LudoGameTimer.instance.ResetTimer();
                LeaveRoom();

                // LoadScene finishes after this call returns, so the logout steps that use
                // LoginManagement run later through Invoke; DontDestroyOnLoad keeps this object
                // alive for it.
                Invoke("SessionExpiredInvocation", 1);
            }
        }
        else
        {
            Debug.Log("LUDOLOG SESSION_EXPIRED");

            // With the token cleared, the next FetchUserData sends an empty string.
            PlayerPrefs.SetString("USER_SESSION_TOKEN", string.Empty);
            PlayerPrefs.SetInt("isUserAdded", 0);

            UserManager.instance.FBLogout();
            UserManager.instance.FirebaseLogout();

            LoginManagement.instance.ShowBothPanel();
            ClearRoomData();
            LoginManagement.instance.ResetAllUIUserData();
            LoginManagement.instance.ShowSessionExpired();
        }
    }
    /// <summary>
    /// Same logout steps as the non-MAIN branch, run after the scene switch.
    /// </summary>
    void SessionExpiredInvocation()
    {
        Debug.Log("LUDOLOG SESSION_EXPIRED");

        PlayerPrefs.SetString("USER_SESSION_TOKEN", string.Empty);
        PlayerPrefs.SetInt("isUserAdded", 0);

        UserManager.instance.FBLogout();
        UserManager.instance.FirebaseLogout();

        LoginManagement.instance.ShowBothPanel();
        ClearRoomData();
        LoginManagement.instance.ResetAllUIUserData();
        LoginManagement.instance.ShowSessionExpired();
    }
    #endregion SESSION_FUNCTIONS


    #region USER_DATA_FUNCTIONS
    /// <summary>
    /// Stores the profile in statics and caltefenUser; with the menu loaded it also pushes name,
    /// id, coins and bonus to the UI and replays a pending online click.
    /// </summary>
    void UserDataReceived(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("LUDOLOG User data recieved =>" + packet.ToString());
        JSONNode jsonNode = JSON.Parse(packet.ToString());
        JSONNode inputObject = jsonNode[1];

        string user_id = inputObject["user_id"].Value;
        string user_name = inputObject["user_name"].Value;
        int user_coin = inputObject["user_coin"].AsInt;
        // When is_daily_bonus is true, DailyBonus gets numofcoin_bonus coins.
        bool is_bonus = inputObject["is_daily_bonus"].AsBool;
        int daily_bonus_coins = inputObject["numofcoin_bonus"].AsInt;
        PLAYER_WIN_COUNT = inputObject["numof_win"].Value;
        PLAYER_LOST_COUNT = inputObject["numof_lose"].Value;
        PLAYER_LEVEL = inputObject["user_level"].Value;
        isServerUnderMaintenance = inputObject["under_maintenance"].AsBool;

        USER_ID = user_id;
        USER_NAME = user_name;
        isUserDataRecieved = true;



        // A null MenuHandler means the menu scene is not loaded. In that case the data is only
        // cached in caltefenUser, and MockUserDataSetup applies it later.
        if (MenuHandler.instance != null)
        {
            UserManager.instance.SetUserName(user_name);
            UserManager.instance.SetUserId(user_id);
            LoginManagement.instance.SetDP();
            MenuHandler.instance.UpdateScoreText(user_coin);
            LoginManagement.instance.SetAllDataAndHideLoginPanel2();
            if (is_bonus) DailyBonus.instance.DailyBonusRecievedFromServer(daily_bonus_coins);
            caltefenUser = new CaltefenUser();
            caltefenUser.SetUserData(true, user_id, user_name, user_coin, is_bonus, daily_bonus_coins, inputObject["numof_win"].AsInt, inputObject["numof_lose"].AsInt, inputObject["user_level"].AsInt, inputObject["under_maintenance"].AsBool);
            LoginManagement.instance.AnimateUpperUserPanelShow();

            if (isOnlineButtonClicked)
            {
                isOnlineButtonClicked = false;
                MenuHandler.instance.HandlePendingClickOnline();
            }

        }
        else
        {
            caltefenUser = new CaltefenUser();
            caltefenUser.SetUserData(true, user_id, user_name, user_coin, is_bonus, daily_bonus_coins, inputObject["numof_win"].AsInt, inputObject["numof_lose"].AsInt, inputObject["user_level"].AsInt, inputObject["under_maintenance"].AsBool);
        }


    }

    /// <summary>
    /// This applies the cached caltefenUser to the menu. It needs a prior UserDataReceived, otherwise
    /// caltefenUser may be null.
    /// </summary>
    public void MockUserDataSetup()
    {
        UserManager.instance.SetUserName(caltefenUser.userName);
        UserManager.instance.SetUserId(caltefenUser.userId);
        MenuHandler.instance.UpdateScoreText(caltefenUser.userCoins);
        UserManager.isUserLoggedIn = caltefenUser.isLoggedIn;
        if (caltefenUser.isBonusAvailable) DailyBonus.instance.DailyBonusRecievedFromServer(caltefenUser.bonusCoins);
    }

    /// <summary>
    /// Sends the stored token as a bare string; PlayerPrefs gives an empty string when none was
    /// saved. UserDataReceived, registered in OnConnect, takes the user_data reply.
    /// </summary>
    public void FetchUserData()
    {
        Debug.Log("LUDOLOG USER_DATA_FETCHING_REQ_SEND");
        Debug.Log("TOKEN =>" + (string.IsNullOrEmpty(PlayerPrefs.GetString("USER_SESSION_TOKEN")) ? "none" : "present"));
        socketManagerRef.Socket.Emit(GET_USER_DATA, PlayerPrefs.GetString("USER_SESSION_TOKEN"));
    }

    /// <summary>
    /// os is the Unity platform name, for example Android or IPhonePlayer.
    /// </summary>
    public void AddUser(string userID, string userName, string loginType)
    {
        JSONObject jsonObject = new JSONObject();
        jsonObject.Add("user_id", userID);
        jsonObject.Add("user_name", userName);
        jsonObject.Add("os", Application.platform.ToString());
        jsonObject.Add("login_type", loginType);
        socketManagerRef.Socket.Emit(ADD_USER_CONSTANT, jsonObject.ToString());
    }

    /// <summary>
    /// Skipped without notice when logged out or the socket is not open; coin_flag and coin_value
    /// pass through unchanged.
    /// </summary>
    public void RewardUser(int type, int value)
    {
        if (UserManager.isUserLoggedIn && IsSocketAvailableAndOpen())
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.Add("user_id", USER_ID);
            jsonObject.Add("coin_flag", type);
            jsonObject.Add("coin_value", value);
            socketManagerRef.Socket.Emit("add_coin", jsonObject.ToString());
        }
    }

    /// <summary>
    /// Chat and emoji send and receive on one event name each; receivers map peer_id to a seat.
    /// </summary>
    public void SendUserChat(string chatText)
    {
        JSONObject jsonObject = new JSONObject();
        jsonObject.Add("room_id", ROOM_ID);
        jsonObject.Add("peer_id", PEER_ID);
        jsonObject.Add("chat_text", chatText);

        socketManagerRef.Socket.Emit(USER_CHAT, jsonObject.ToString());

    }

    /// <summary>
    /// The seat comes from the turn map; a peer not in it gives -1.
    /// </summary>
    void RecieveUserChat(Socket socket, Packet packet, params object[] args)
    {
        JSONNode jsonNode = JSON.Parse(packet.ToString());

        JSONNode inputObject = jsonNode[1];

        string chatText = inputObject["chat_text"].Value;
        int peerID = inputObject["peer_id"].AsInt;
        ChatManager.instance.OpponentMessageRecieved(Array.IndexOf(currentPlayerTurnMap, peerID), chatText);

    }

    public void SendUserEmoji(int emojiID)
    {
        JSONObject jsonObject = new JSONObject();
        jsonObject.Add("room_id", ROOM_ID);
        jsonObject.Add("peer_id", PEER_ID);
        jsonObject.Add("emoji_id", emojiID);

        socketManagerRef.Socket.Emit(USER_EMOJI, jsonObject.ToString());

    }

    void RecieveUserEmoji(Socket socket, Packet packet, params object[] args)
    {
        JSONNode jsonNode = JSON.Parse(packet.ToString());

        JSONNode inputObject = jsonNode[1];

        int emojiID = inputObject["emoji_id"].AsInt;
        int peerID = inputObject["peer_id"].AsInt;
        ChatManager.instance.OpponentEmojiIDRecieved(Array.IndexOf(currentPlayerTurnMap, peerID), emojiID);

    }
    #endregion USER_DATA_FUNCTIONS


    #region LEADER_BOARD_FUNCTIONS
    /// <summary>
    /// Emits with no payload; LeaderboardDataRecieved, registered in SubscribeEvents, takes the
    /// answer.
    /// </summary>
    public void GetLeaderboard()
    {
        socketManagerRef.Socket.Emit("leaderboard");

    }

    /// <summary>
    /// Entries are added in server order with their index as list position, then the loading dialog
    /// is hidden; an empty array only hides the dialog.
    /// </summary>
    void LeaderboardDataRecieved(Socket socket, Packet packet, params object[] args)
    {
        JSONNode jsonNode = JSON.Parse(packet.ToString());

        JSONNode inputObject = jsonNode[1];



        for (int i = 0; i < inputObject.Count; i++)
        {
            JSONNode dataObject = inputObject[i];

            string userName = dataObject["user_name"].Value;
            string userID = dataObject["user_id"].Value;
            int numOfWin = dataObject["numof_win"].AsInt;
            int numOfLose = dataObject["numof_lose"].AsInt;
            int coins = dataObject["user_coin"].AsInt;

            ScrollContentManager.instance.AddNewItemToList(i, userName, userID, numOfWin, numOfLose, coins);

            Debug.Log($"{i}|{userName}|{userID}|{numOfWin}|{numOfLose}|{coins}");
        }
        
        ScrollContentManager.instance.HideLoadingDialog();
    }
    #endregion LEADER_BOARD_FUNCTIONS
}
