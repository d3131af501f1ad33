/*
 * Tests online play end to end against a local GameServer and one or more Peer socket clients that
 * take the other seats. Each test opens the server and its peers in using blocks, signs in from
 * the menu, queues the game for a room and then trades named events with the peers through Emit
 * and Wait. The tests check both the game's UI and the events it sends. SignedInMenu has to come
 * before any menu call, because the server URL is only given at boot. In QueueThenJoin the game
 * requests its room before the peers join, and this order fixes who takes which seat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

public class MatchTests
{
    /// <summary>
    /// Boots the menu scene pointed at the test server, then waits until the socket is open and the
    /// social SDK has initialised before it clicks the guest login. It returns only once
    /// UserManager reports a logged-in user, so callers can use the menu right away.
    /// </summary>
    static void SignedInMenu(string serverUrl)
    {
        Game.Boot("MENU", null, serverUrl);
        Game.Until(() => MultiplayerManager.instance.IsSocketAvailableAndOpen() && Facebook.Unity.FB.IsInitialized);
        Engine.Run(0.5f);
        Engine.Click("button_firebase_guests_login");
        Game.Until(() => UserManager.isUserLoggedIn);
        Engine.Run(0.5f);
    }

    static void JoinRoom(Peer peer, int size)
    {
        // Every peer asks for the 1000-coin room under the name "Peer", which later assertions
        // look for on screen. The tests pass 2 as the size for two-player rooms and 4 for
        // four-player rooms.
        peer.Emit("request_join", new { room_coin_value = 1000, user_id = peer.UserId, user_name = "Peer", room_players_size = size });
    }

    /// <summary>The game asks for the 1000-coin room first, then the peers ask for the same one.</summary>
    static JsonElement QueueThenJoin(int size, params Peer[] peers)
    {
        // The game queues first. The real-time sleep gives the server wall-clock time to register
        // that request, since Engine.Run only advances game time. After it the peers join in array
        // order. The tests that follow show the game at userdata[0] and the first peer at seat 1.
        // The game_start payload is read from the first peer only.
        Engine.Call("MenuHandler", "SelectRoomType1K");
        Engine.Run(0.3f);
        System.Threading.Thread.Sleep(300);
        foreach (Peer p in peers) JoinRoom(p, size);
        return peers[0].Wait("game_start");
    }

    /// <summary>The game takes peer 0 of a two-player 1000-coin room and waits on its board.</summary>
    static JsonElement StartMatch(GameServer server, Peer peer)
    {
        // Goes from sign-in to a started two-player match. The peer then subscribes to the room id
        // so it gets the game's room events. The method waits for the MAIN scene with the dice
        // tappable, so the game holds the first turn when it returns.
        SignedInMenu(server.Url);
        Engine.Call("MenuHandler", "OnlineMultiplayer");
        JsonElement start = QueueThenJoin(2, peer);
        peer.Emit("subscribe_room", start.GetProperty("room_id").GetString());
        Game.Until(() => SceneManager.GetActiveScene().name == "MAIN" && GameBoardManager.isPlayerDiceTappable);
        return start;
    }

    static string Room(JsonElement start)
    {
        return start.GetProperty("room_id").GetString();
    }

    /// <summary>A seed whose next throw counts as wanted.</summary>
    static void NextThrow(Func<int, bool> wanted)
    {
        // Scans seeds 0 to 9999. Each one makes four System.Random draws of 0 or 1, and the first
        // seed whose cowry count satisfies the predicate is fed to UnityEngine.Random. Example:
        // for c => c == 1 the first seed whose four draws count as 1 is used. If no seed in the
        // range qualifies, First throws.
        int seed = Enumerable.Range(0, 10000).First(s =>
        {
            var r = new System.Random(s);
            return wanted(TalbeNoUtilities.GetCountOfCowryFromIntArrays(Enumerable.Range(0, 4).Select(i => r.Next(0, 2)).ToArray()));
        });
        UnityEngine.Random.InitState(seed);
    }

    [Fact]
    public void CoinRoomsCheckCoinsMatchmakeCancelAndStartWithTheOpponent()
    {
        using (GameServer server = new GameServer())
        using (Peer peer = new Peer(server))
        {
            SignedInMenu(server.Url);
            MenuHandler menu = Game.Find<MenuHandler>();
            Engine.Call("MenuHandler", "OnlineMultiplayer");
            Assert.True(menu.coinRoomSelectionChildPanel.activeSelf);
            // For the 1000-coin room the winning amount shown is 2000.
            Assert.Equal("2000", menu.winningCoinText[0].text);
            // A freshly signed-in user is expected to be short of coins for the 5K room, so the
            // menu shows the earn-coins message and the more button.
            Engine.Call("MenuHandler", "SelectRoomType5K");
            Assert.Equal("You don't have sufficient coins, watch video and earn coins", menu.scoreCollectionMainText.text);
            Assert.True(menu.moreButton.gameObject.activeSelf);

            Engine.Call("MenuHandler", "SelectRoomType1K");
            Assert.True(menu.matchmakingPanel.activeSelf);
            // After two seconds of game time the matchmaking countdown reads 58.
            Engine.Run(2f);
            Assert.Equal("58", menu.matchmakingTime.text);
            // Back cancels matchmaking. The peer that joins afterwards must not get game_start
            // within 300 ms, which shows the game's request was taken off the queue.
            Engine.Call("MenuHandler", "Back");
            Assert.False(menu.matchmakingPanel.activeSelf);
            Engine.Run(0.3f);
            JoinRoom(peer, 2);
            System.Threading.Thread.Sleep(300);
            Assert.False(peer.Has("game_start"));
            // The peer takes itself off the queue so the next QueueThenJoin starts from an empty
            // queue.
            peer.Emit("remove_from_matchmaking", peer.UserId);

            JsonElement start = QueueThenJoin(2, peer);
            // Because the game queued first, it is listed first in the start payload.
            Assert.Equal(UserManager.instance.GetUserID(), start.GetProperty("userdata")[0].GetProperty("user_id").GetString());
            Game.Until(() => menu._matchedPlayersNames[0].activeSelf);
            Assert.Equal("Peer", menu._matchedPlayersNames[0].GetComponent<Text>().text);
            Assert.Equal("0", menu.scoreText.text);
            Assert.Equal("2000", menu.matchmakingCoinsPanel.transform.GetChild(0).GetComponent<Text>().text);
            // The game stays on MENU for 2.5 seconds after the match and reaches MAIN within a
            // further 0.6 seconds. In that game the local player is yellow and the peer's name is
            // at seat 1.
            Engine.Run(2.5f);
            Assert.Equal("MENU", SceneManager.GetActiveScene().name);
            Engine.Run(0.6f);
            Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
            Assert.Equal("Y", PlayerPrefs.GetString("PlayerColor"));
            Assert.Equal("Peer", Game.Find<UIManager>().playerNameTexts[1].text);
            Game.NoErrors();
        }
    }

    [Fact]
    public void ThrowsMovesAndTurnsGoBothWaysAndThePeersCaptureSendsOurTokenHome()
    {
        using (GameServer server = new GameServer())
        using (Peer peer = new Peer(server))
        {
            string room = Room(StartMatch(server, peer));
            // Forces a throw whose count is below 4. The count actually used is then read back
            // from the dice_face the peer receives, not assumed.
            NextThrow(c => c < 4);
            Engine.Click("PlayerDice0");
            JsonElement dice = peer.Wait("dice_recieved");
            int count = TalbeNoUtilities.GetCountOfCowryFromIntArrays(TalbeNoUtilities.GetIntArrayOfString(dice.GetProperty("dice_face").GetString()));
            // The token only accepts a tap while it rotates, and the short run after the wait lets
            // the tap land.
            Game.Until(() => Game.Token(0, 1).isRotating);
            Engine.Run(0.05f);
            Engine.Click("P0K1");
            JsonElement token = peer.Wait("token_recieved");
            // The move event carries token 1 and a value equal to the thrown count. The turn then
            // passes to peer id 1, and that seat's turn bar is lit while our dice is locked.
            Assert.Equal(1, token.GetProperty("token_id").GetInt32());
            Assert.Equal(count, token.GetProperty("token_value").GetInt32());
            Assert.Equal(1, peer.Wait("turn_changed").GetInt32());
            Game.Until(() => MultiplayerManager.TURN_ID == 1);
            Image peerBar = Game.Find<GameBoardManager>().multiplayerTurnIndicater[1].transform.GetChild(1).GetComponent<Image>();
            Assert.True(peerBar.enabled);
            Assert.False(GameBoardManager.isPlayerDiceTappable);

            Vector3[][] paths = GlobalStorage.instance.playersPathPositions;
            // Our token now stands at paths[0][count - 1]. k is that square's 0-based index on the
            // peer's path plus one, which turns it into a position index on the peer's path.
            // Example: if the square is at index 9 on path 1, k is 10. If the square is not on
            // path 1, FindIndex gives -1 and k is 0.
            int k = Array.FindIndex(paths[1], p => p == paths[0][count - 1]) + 1;
            peer.Emit("dice_send", new { room_id = room, peer_id = 1, dice_face = "0111" });
            // The peer moves its token 2 onto our token's square. The asserts then expect our
            // token 1 back at index 0 and at its starting position.
            peer.Emit("token_send", new { room_id = room, peer_id = 1, user_id = peer.UserId, token_id = 2, token_value = k });
            Game.Until(() => Game.Token(1, 2).GetPositionIndex() == k);
            Engine.Run(2f);
            Assert.True(Game.Token(1, 2).transform.position == paths[0][count - 1]);
            Assert.Equal(0, Game.Token(0, 1).GetPositionIndex());
            Assert.True(Game.Token(0, 1).transform.position == GlobalStorage.instance.playerPositions[0][1]);

            // Once the peer hands the turn back, the game may throw again and seat 0's turn bar
            // lights.
            peer.Emit("change_turn", new { room_id = room, peer_id = 1 });
            Game.Until(() => GameBoardManager.isPlayerDiceTappable && MultiplayerManager.instance.IsMyTurn());
            Assert.True(Game.Find<GameBoardManager>().multiplayerTurnIndicater[0].transform.GetChild(1).GetComponent<Image>().enabled);
            Game.NoErrors();
        }
    }

    [Fact]
    public void FriendsRoomsStartByCodeRejectAWrongCodeAndCloseOnBack()
    {
        using (GameServer server = new GameServer())
        using (Peer peer = new Peer(server))
        {
            SignedInMenu(server.Url);
            MenuHandler menu = Game.Find<MenuHandler>();
            Engine.Call("MenuHandler", "PlayWithFriends");
            Assert.True(menu._playwithfrndPanel.activeSelf);
            Engine.Call("MenuHandler", "OnClickCreateRoom");
            Engine.Call("MenuHandler", "SelectRoomType1K");
            Game.Until(() => menu._roomCreatedPanel.activeSelf);
            // The room code is read from the created-room panel. The shared text must end with it.
            string code = menu._roomCodeText.text;
            Engine.Call("MenuHandler", "ShareRoomCode");
            Assert.EndsWith(code, ShareBunch.GetInstance().lastSharedText);

            // Back on the created-room panel deletes the room. The peer then joining with the old
            // code gets the not-found error on its own socket.
            Engine.Call("MenuHandler", "Back");
            Assert.Equal("Room successfully deleted", menu.comingSoonPanelChild.transform.GetChild(0).GetComponent<Text>().text);
            Engine.Run(0.3f);
            peer.Emit("friend_join_room", new { room_code = code, user_id = peer.UserId, user_name = "Peer" });
            Assert.Equal("Room not found, check the room code", peer.Wait("friend_error_response").GetString());

            Engine.Call("MenuHandler", "CloseComingSoonPanel");
            Engine.Call("MenuHandler", "OnClickJoinRoom");
            // A made-up code gives the same not-found text, this time in the game's panel.
            Engine.TypeInto("_roomCodeInput", "000000");
            Engine.Call("MenuHandler", "JoinWithCode");
            Game.Until(() => menu.comingSoonPanel.activeSelf);
            Assert.Equal("Room not found, check the room code", menu.comingSoonPanelChild.transform.GetChild(0).GetComponent<Text>().text);

            Engine.Call("MenuHandler", "PlayWithFriends");
            Engine.Call("MenuHandler", "OnClickCreateRoom");
            Engine.Call("MenuHandler", "SelectRoomType1K");
            Game.Until(() => menu._roomCreatedPanel.activeSelf);
            // A newly created room has a new code, so it is read again before the peer joins. The
            // peer's game_start and the switch to MAIN show that a friend room starts from a code.
            peer.Emit("friend_join_room", new { room_code = menu._roomCodeText.text, user_id = peer.UserId, user_name = "Peer" });
            peer.Wait("game_start");
            Game.Until(() => SceneManager.GetActiveScene().name == "MAIN");
            Game.NoErrors();
        }
    }

    [Fact]
    public void ChatLinesAndEmojiReachThePeerAndTheirsShowAtTheirSeat()
    {
        using (GameServer server = new GameServer())
        using (Peer peer = new Peer(server))
        {
            string room = Room(StartMatch(server, peer));
            ChatManager chat = ChatManager.instance;
            Engine.TypeInto("chatInput", "good luck");
            // Submitting the typed line sends it to the peer as user_chat.
            Engine.Call("ChatManager", "InputComplete", "chatInput");
            Assert.Equal("good luck", peer.Wait("user_chat").GetProperty("chat_text").GetString());
            Engine.Call("UIManager", "OpenEmojiPanel");
            Engine.Click("21");
            // Tapping emoji button "21" sends id 21 and adds one bubble at our seat, parent 0.
            Assert.Equal(21, peer.Wait("user_emoji_id").GetProperty("emoji_id").GetInt32());
            Assert.Equal(1, chat._chatEmojiParent[0].childCount);

            // The peer sends a chat line and emoji id 3. The asserts expect seat 1's first bubble
            // to read "Well played" and the chat list to gain exactly one row, "thanks", once the
            // chat panel opens.
            peer.Emit("user_chat", new { room_id = room, peer_id = 1, chat_text = "thanks" });
            peer.Emit("user_emoji_id", new { room_id = room, peer_id = 1, emoji_id = 3 });
            Game.Until(() => chat._chatEmojiParent[1].childCount > 0);
            Engine.Run(0.2f);
            Assert.Equal("Well played", chat._chatEmojiParent[1].GetChild(0).GetChild(0).GetComponent<Text>().text);
            // The row count is taken before the panel opens, so the new row is found at index
            // rows.
            int rows = chat.content.childCount;
            Engine.Call("UIManager", "OpenChatPanel");
            Engine.Run(0.1f);
            Assert.Equal(rows + 1, chat.content.childCount);
            Assert.Equal("thanks", chat.content.GetChild(rows).GetComponent<ChatListObject>().childText.text);
            Game.NoErrors();
        }
    }

    [Fact]
    public void MissedTurnsShowTheTimeoutPipsAndTheThirdMarksTimeout()
    {
        // The server is started with a one-second turn so that missed turns pile up quickly. The
        // long Until limits, 120 and 400 seconds, cover the game's own waits between turns.
        using (GameServer server = new GameServer(new Dictionary<string, string> { { "TURN_SECONDS", "1" } }))
        using (Peer peer = new Peer(server))
        {
            StartMatch(server, peer);
            GameBoardManager board = Game.Find<GameBoardManager>();
            // The first missed turn shows a prefab and turns the first timeout pip red. The
            // TIMEOUT label only appears later, with the third pip, child 2, red.
            Game.Until(() => board._parentForPrefab.childCount > 0, 120f);
            Assert.Equal(Color.red, board.timeoutIndicater[0].transform.GetChild(0).GetComponent<Image>().color);
            Game.Until(() => Game.Find<UIManager>().playerWonText[0].text == "TIMEOUT", 400f);
            Assert.Equal(Color.red, board.timeoutIndicater[0].transform.GetChild(2).GetComponent<Image>().color);
            // After our timeout the peer is first in the game_over list.
            JsonElement over = peer.Wait("game_over");
            Assert.Equal("Peer", over[0].GetProperty("user_name").GetString());
        }
    }

    [Fact]
    public void LeavingThroughTheEscapeDialogTellsThePeerAndEndsTheGame()
    {
        using (GameServer server = new GameServer())
        using (Peer peer = new Peer(server))
        {
            StartMatch(server, peer);
            // Escape opens the leave dialog and Yes confirms it. The peer gets leave_room with id
            // 0, the game's seat.
            Engine.PressKey(KeyCode.Escape);
            Engine.Run(0.1f);
            Engine.Call("UIManager", "Yes");
            Assert.Equal(0, peer.Wait("leave_room").GetInt32());
            JsonElement over = peer.Wait("game_over");
            // In game_over the leaver, entry 1, has status 2 and the winner is credited 2000.
            Assert.Equal(2, over[1].GetProperty("player_status").GetInt32());
            Assert.Equal(2000, over[0].GetProperty("winning_coin").GetInt32());
            Game.Until(() => SceneManager.GetActiveScene().name == "MENU");
        }
    }

    [Fact]
    public void FourTokensHomeWinTheGameAndTheRankBoardCreditsTheCoins()
    {
        using (GameServer server = new GameServer())
        using (Peer peer = new Peer(server))
        {
            StartMatch(server, peer);
            for (int k = 0; k < 3; k++)
            {
                // Three tokens are put at index 24 and marked final, and the fourth is put at 23.
                // A forced throw of 1 then finishes the last token and wins the game.
                Game.Place(0, k, 24);
                Game.Token(0, k).isOnFinalPos = true;
            }
            Game.Place(0, 3, 23);
            NextThrow(c => c == 1);
            Engine.Click("PlayerDice0");
            Assert.Equal(0, peer.Wait("win_game").GetInt32());
            UIManager ui = Game.Find<UIManager>();
            Game.Until(() => ui.winPanel.activeSelf && ui.scorePanel.activeSelf);
            // Row 0 of the rank board is the signed-in user with 2000. Row 1, the peer, still
            // shows "Playing".
            Assert.Equal(LoginManagementName(), ui.winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text);
            Assert.Equal("2000", ui.winnerListParent[0].transform.GetChild(3).GetComponent<Text>().text);
            Assert.Equal("Playing", ui.winnerListParent[1].transform.GetChild(4).GetComponent<Text>().text);
            Assert.Equal(2000, ScoreManager.instance.GetCurrentScore());
            Assert.True(ui.homeButton.activeSelf);

            // The peer asks the server for the leaderboard. The top entry reflects this win, with
            // 2000 coins and a win count of 1.
            peer.Emit("leaderboard", "");
            JsonElement top = peer.Wait("leaderboard")[0];
            Assert.Equal(2000, top.GetProperty("user_coin").GetInt32());
            Assert.Equal(1, top.GetProperty("numof_win").GetInt32());
            Game.NoErrors();
        }
    }

    static string LoginManagementName()
    {
        return UserManager.instance.GetUserName();
    }

    [Fact]
    public void AFourPlayerRoomSeatsEveryoneAndPaysTheFirstTwo()
    {
        using (GameServer server = new GameServer())
        using (Peer p1 = new Peer(server))
        using (Peer p2 = new Peer(server))
        using (Peer p3 = new Peer(server))
        {
            SignedInMenu(server.Url);
            Engine.Call("MenuHandler", "OnlineMultiplayer");
            // The four-player toggle is set before queuing, and the three peers join with size 4.
            // The game seats first and plays red, and all 16 tokens exist.
            Engine.Call("MenuHandler", "FourPlayer", "true");
            string room = Room(QueueThenJoin(4, p1, p2, p3));
            Game.Until(() => SceneManager.GetActiveScene().name == "MAIN" && GameBoardManager.isPlayerDiceTappable);
            Assert.Equal("R", PlayerPrefs.GetString("PlayerColor"));
            Assert.Equal(16, Enumerable.Range(0, 4).SelectMany(s => Enumerable.Range(0, 4).Select(k => Game.Token(s, k))).Count());

            // Peer 1 wins, then peers 2 and 3 leave. That leaves the game second.
            p1.Emit("win_game", new { room_id = room, peer_id = 1, player_rank = 1 });
            Game.Until(() => Game.Find<UIManager>().playerWonText[1].text == "WON");
            p2.Emit("leave_room", new { room_id = room, peer_id = 2 });
            p3.Emit("leave_room", new { room_id = room, peer_id = 3 });
            UIManager ui = Game.Find<UIManager>();
            Game.Until(() => ui.winPanel.activeSelf);
            // First place is paid 3000 and second, the game, 1000, which becomes its score. Row 3
            // is marked as having left.
            Assert.Equal("3000", ui.winnerListParent[0].transform.GetChild(3).GetComponent<Text>().text);
            Assert.Equal(UserManager.instance.GetUserName(), ui.winnerListParent[1].transform.GetChild(1).GetComponent<Text>().text);
            Assert.Equal("1000", ui.winnerListParent[1].transform.GetChild(3).GetComponent<Text>().text);
            Assert.Equal("Left", ui.winnerListParent[3].transform.GetChild(4).GetComponent<Text>().text);
            Assert.Equal(1000, ScoreManager.instance.GetCurrentScore());
            Game.NoErrors();
        }
    }

    [Fact]
    public void FinishingSecondAsPeerOneOfFourIsPaidTheEntryNotTheFirstPrize()
    {
        using (GameServer server = new GameServer())
        using (Peer p0 = new Peer(server))
        using (Peer p2 = new Peer(server))
        using (Peer p3 = new Peer(server))
        {
            SignedInMenu(server.Url);
            // Here p0 joins before the game queues, so the game takes peer id 1 and plays yellow.
            JoinRoom(p0, 4);
            System.Threading.Thread.Sleep(200);
            Engine.Call("MenuHandler", "OnlineMultiplayer");
            Engine.Call("MenuHandler", "FourPlayer", "true");
            Engine.Call("MenuHandler", "SelectRoomType1K");
            Engine.Run(0.3f);
            System.Threading.Thread.Sleep(300);
            JoinRoom(p2, 4);
            System.Threading.Thread.Sleep(200);
            JoinRoom(p3, 4);
            string room = Room(p0.Wait("game_start"));
            p0.Emit("subscribe_room", room);
            Game.Until(() => SceneManager.GetActiveScene().name == "MAIN" && Game.Find<GameBoardManager>() != null);
            Assert.Equal(1, MultiplayerManager.PEER_ID);
            Assert.Equal("Y", PlayerPrefs.GetString("PlayerColor"));

            // Peer 2 wins first, and p0 sees win_game 2.
            p2.Emit("win_game", new { room_id = room, peer_id = 2, player_rank = 1 });
            Game.Until(() => Game.Find<UIManager>().playerWonText[1].text == "WON");
            Assert.Equal(2, p0.Wait("win_game").GetInt32());
            // As in the two-player win, three tokens are finished and the fourth waits one square
            // short. The game gets the turn through change_turn before a throw of 1 is forced.
            for (int k = 0; k < 3; k++)
            {
                Game.Place(0, k, 24);
                Game.Token(0, k).isOnFinalPos = true;
            }
            Game.Place(0, 3, 23);
            p0.Emit("change_turn", new { room_id = room, peer_id = 0 });
            Game.Until(() => MultiplayerManager.instance.IsMyTurn() && GameBoardManager.isPlayerDiceTappable);
            NextThrow(c => c == 1);
            Engine.Click("PlayerDice0");
            // The game finishes second as peer 1.
            Assert.Equal(1, p0.Wait("win_game").GetInt32());

            // Leaving after finishing shows 1000 in row 0 and sets the score to 1000.
            Engine.PressKey(KeyCode.Escape);
            Engine.Run(0.1f);
            Engine.Call("UIManager", "Yes");
            Assert.Equal("1000", Game.Find<UIManager>().winnerListParent[0].transform.GetChild(3).GetComponent<Text>().text);
            Assert.Equal(1000, ScoreManager.instance.GetCurrentScore());
        }
    }

    [Fact]
    public void ALinkDroppedByTheNetworkResyncsTheBoardAndARoomThatIsGoneShowsNotFound()
    {
        using (GameServer server = new GameServer())
        using (Peer peer = new Peer(server))
        {
            string room = Room(StartMatch(server, peer));
            // While the link is down the loading panel shows, and the peer keeps playing: it moves
            // token 1 to index 3 and changes turn.
            NetworkConnectivity.SetConnected(false);
            Game.Until(() => Game.Find<UIManager>().loadingPanel.activeSelf);
            peer.Emit("token_send", new { room_id = room, peer_id = 1, user_id = peer.UserId, token_id = 1, token_value = 3 });
            peer.Emit("change_turn", new { room_id = room, peer_id = 0 });
            // Waiting for turn_changed makes sure the server has applied both events before the
            // link returns.
            peer.Wait("turn_changed");
            NetworkConnectivity.SetConnected(true);
            // After reconnecting, the board has caught up: the peer's token 1 is at index 3, which
            // is paths[1][2], and TURN_ID is 1.
            Game.Until(() => !Game.Find<UIManager>().loadingPanel.activeSelf && Game.Token(1, 1).GetPositionIndex() == 3, 60f);
            Assert.True(Game.Token(1, 1).transform.position == GlobalStorage.instance.playersPathPositions[1][2]);
            Assert.Equal(1, MultiplayerManager.TURN_ID);
            Game.Until(() => MultiplayerManager.instance.IsSocketAvailableAndOpen());

            // In the second drop the peer leaves, so the room has ended by the time the game
            // reconnects. The game then shows the room-not-found panel.
            NetworkConnectivity.SetConnected(false);
            Game.Until(() => Game.Find<UIManager>().loadingPanel.activeSelf);
            peer.Emit("leave_room", new { room_id = room, peer_id = 1 });
            peer.Wait("game_over");
            NetworkConnectivity.SetConnected(true);
            Game.Until(() => Game.Find<UIManager>().panelRoomNotFound.activeSelf, 60f);
        }
    }
}
