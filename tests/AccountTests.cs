using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Firebase.Auth;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

public class AccountTests
{
    /// <summary>Starts the app in MENU against the server and waits until the socket is up.</summary>
    static string StartMenu(GameServer server, string dataDir = null)
    {
        dataDir = Game.Boot("MENU", dataDir, server.Url);
        // It waits for both the socket and the Facebook SDK, because several tests press the
        // Facebook button right after this returns.
        Game.Until(() => MultiplayerManager.instance.IsSocketAvailableAndOpen() && Facebook.Unity.FB.IsInitialized);
        Engine.Run(0.5f);
        return dataDir;
    }

    /// <summary>
    /// Clicks the guest login button by its object name and waits for UserManager's signed-in flag.
    /// It then runs one more second of frames before the caller asserts on the menu.
    /// </summary>
    static void SignInAsGuest()
    {
        Engine.Click("button_firebase_guests_login");
        Game.Until(() => UserManager.isUserLoggedIn);
        Engine.Run(1f);
    }

    [Fact]
    public void AtStartTheSocketConnectsWithNobodySignedInAndNoLoadingPanel()
    {
        using (GameServer server = new GameServer())
        {
            StartMenu(server);
            Assert.False(UserManager.isUserLoggedIn);
            Assert.False(LoginManagement.instance.panel_loading.activeSelf);
            Assert.False(Game.Find<MenuHandler>()._internetNotReachable.activeSelf);
            Game.NoErrors();
        }
    }

    [Fact]
    public void GuestSignInShowsTheUserAndASecondStartSignsTheSameGuestIn()
    {
        using (GameServer server = new GameServer())
        {
            string data = StartMenu(server);
            SignInAsGuest();
            LoginManagement login = LoginManagement.instance;
            Assert.StartsWith("Guest", login.text_username.text);
            Assert.Equal("Level : 1", login.text_userlevel.text);
            // A new guest starts with 1000 coins on the menu.
            Assert.Equal("1000", Game.Find<MenuHandler>().scoreText.text);
            Assert.NotEqual("", PlayerPrefs.GetString("USER_SESSION_TOKEN"));
            // The user panel has reached its animation target. Vector3 == compares within a small
            // tolerance, so a float rounding difference still passes.
            Assert.True(login.userPanelRect.localPosition == login.animUserPanelRectDestination.localPosition);
            string userId = UserManager.instance.GetUserID();
            string name = login.text_username.text;

            // Opening the coin panel and watching a rewarded video adds 1000 coins, so 1000
            // becomes 2000.
            Engine.Call("MenuHandler", "Coin");
            Engine.Call("MenuHandler", "WatchVideoAd");
            Game.Until(() => ScoreManager.instance.GetCurrentScore() == 2000);
            // The local score is zeroed and then fetched again. It can only return to 2000 if the
            // server stored the reward.
            ScoreManager.instance.UpdateScore(0);
            MultiplayerManager.instance.FetchUserData();
            Game.Until(() => ScoreManager.instance.GetCurrentScore() == 2000);

            // The restart keeps the data folder, yet nobody is signed in until the guest button is
            // pressed. The same id, name and 2000 coins then prove the guest identity came back
            // rather than a new guest.
            StartMenu(server, data);
            Assert.False(UserManager.isUserLoggedIn);
            SignInAsGuest();
            Assert.Equal(userId, UserManager.instance.GetUserID());
            Assert.Equal(name, LoginManagement.instance.text_username.text);
            Assert.Equal("2000", Game.Find<MenuHandler>().scoreText.text);
            Game.NoErrors();
        }
    }

    [Fact]
    public void FacebookSignInShowsNameAndPictureAndLogoutGoesOffline()
    {
        using (GameServer server = new GameServer())
        {
            StartMenu(server);
            Engine.Click("button_fb_login");
            Game.Until(() => UserManager.isUserLoggedIn);
            Engine.Run(0.5f);
            LoginManagement login = LoginManagement.instance;
            Assert.StartsWith("Facebook User", login.text_username.text);
            Assert.NotNull(login.rawimage_facebook_profile_picture.texture);
            // The loaded profile picture must differ from the guest placeholder texture.
            Assert.NotSame(login.gauestDP, login.rawimage_facebook_profile_picture.texture);
            Assert.Equal(1, PlayerPrefs.GetInt("fbookLogin"));

            // Logging out of Facebook takes the menu back to the login panel, with "Offline" as
            // the name.
            Engine.Click("button_fb_logout");
            Assert.Equal("Offline", login.text_username.text);
            Assert.True(login.panel_login.activeSelf);
            Assert.False(UserManager.isUserLoggedIn);
            Assert.False(FB.IsLoggedIn);
            Game.NoErrors();
        }
    }

    [Fact]
    public void AFacebookTapBeforeTheSdkIsReadyLogsInOnceItIs()
    {
        // No server URL is given here. After a tenth of a second the Facebook SDK is not yet
        // initialised, so the tap comes early and must still lead to a login within half a second.
        Game.Boot("MENU");
        Engine.Run(0.1f);
        Assert.False(FB.IsInitialized);
        Engine.Click("button_fb_login");
        Engine.Run(0.5f);
        Assert.True(FB.IsLoggedIn);
        Assert.Equal(1, PlayerPrefs.GetInt("fbookLogin"));
        Game.NoErrors();
    }

    [Fact]
    public void TheDailyBonusIsOfferedOnceAndClaimingAddsCoinsHereAndOnTheServer()
    {
        using (GameServer server = new GameServer())
        {
            StartMenu(server);
            SignInAsGuest();
            DailyBonus bonus = DailyBonus.instance;
            // The first sign-in of a new guest opens the bonus panel with the claim button shown.
            Assert.True(bonus.dailyBonusPanel.activeSelf);
            Assert.True(bonus.button_bonusClaim.gameObject.activeSelf);

            Engine.Call("DailyBonus", "ClaimBonus");
            // Claiming adds 500 coins, so 1000 becomes 1500 at once in the menu.
            Assert.Equal("1500", Game.Find<MenuHandler>().scoreText.text);
            Engine.Run(2f);
            Assert.False(bonus.dailyBonusPanel.activeSelf);

            // Zeroing and refetching returns 1500 only if the server stored the bonus. The panel
            // staying hidden afterwards shows the bonus is not offered again.
            ScoreManager.instance.UpdateScore(0);
            MultiplayerManager.instance.FetchUserData();
            Game.Until(() => ScoreManager.instance.GetCurrentScore() == 1500);
            Engine.Run(0.5f);
            Assert.False(bonus.dailyBonusPanel.activeSelf);

            // Running the setup again shows the countdown text in place of the claim button, since
            // today's bonus is taken.
            Engine.Call("DailyBonus", "InitializeDailyBonus");
            Assert.False(bonus.button_bonusClaim.gameObject.activeSelf);
            Assert.True(bonus.text_timeRemaining.gameObject.activeSelf);
        }
    }

    [Fact]
    public void ARewardVideoAddsAThousandCoinsAndASkippedOneSaysSo()
    {
        using (GameServer server = new GameServer())
        {
            StartMenu(server);
            SignInAsGuest();
            MenuHandler menu = Game.Find<MenuHandler>();
            Engine.Call("MenuHandler", "Coin");
            // Before any video the offer reads 1000 coins.
            Assert.Equal("Watch video and earn 1000 coins", menu.textAds.text);
            Engine.Call("MenuHandler", "WatchVideoAd");
            Game.Until(() => menu.scoreText.text == "2000");

            ScoreManager.instance.UpdateScore(0);
            MultiplayerManager.instance.FetchUserData();
            Game.Until(() => ScoreManager.instance.GetCurrentScore() == 2000);

            Engine.Call("MenuHandler", "Coin");
            // With this switch set, the ad closes without a reward. The offer text drops to 100
            // coins, and the score stays at 2000.
            RewardBasedVideoAd.Instance.closeWithoutReward = true;
            Engine.Call("MenuHandler", "WatchVideoAd");
            Engine.Run(0.5f);
            Assert.Equal("Watch video and earn 100 coins", menu.textAds.text);
            Assert.Equal("2000", menu.scoreText.text);
        }
    }

    [Fact]
    public void TheLeaderboardListsTheServersRowsInOrderAndHidingClearsThem()
    {
        using (GameServer server = new GameServer())
        using (Peer peer = new Peer(server))
        {
            // The peer adds 4000 coins before this client starts. So the peer leads the board with
            // 5000, which fits a 1000-coin start plus 4000, and this guest follows with 1000.
            peer.Emit("add_coin", new { user_id = peer.UserId, coin_flag = 0, coin_value = 4000 });
            StartMenu(server);
            SignInAsGuest();
            Engine.Call("MenuHandler", "ShowLeaderboardUI");
            ScrollContentManager board = ScrollContentManager.instance;
            // Two rows are expected: the peer and this guest.
            Game.Until(() => board.itemParent.childCount == 2);
            Engine.Run(0.2f);
            // In each row, child 1 holds the name, child 5 the coins, child 6 the rank in its
            // first child, and child 0 the picture.
            Text Cell(int row, int child) { return board.itemParent.GetChild(row).GetChild(child).GetComponent<Text>(); }
            Assert.Equal("Peer", Cell(0, 1).text);
            Assert.Equal("5000", Cell(0, 5).text);
            Assert.Equal("1", board.itemParent.GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().text);
            Assert.Equal("2", board.itemParent.GetChild(1).GetChild(6).GetChild(0).GetComponent<Text>().text);
            Assert.Equal(LoginManagement.instance.text_username.text, Cell(1, 1).text);
            // The guest row, which has no Facebook picture, uses the board's placeholder texture.
            Assert.Same(board._dp, board.itemParent.GetChild(1).GetChild(0).GetComponent<RawImage>().texture);
            Assert.False(board._loadingPanel.activeSelf);
            // The leaderboard button stays disabled while the board is open. Hiding the board
            // enables it again and destroys every row.
            Assert.False(Game.Find<MenuHandler>().leaderBoardButton.interactable);

            Engine.Call("MenuHandler", "HideLeaderboardUI");
            Engine.Run(0.1f);
            Assert.Equal(0, board.itemParent.childCount);
            Assert.True(Game.Find<MenuHandler>().leaderBoardButton.interactable);
            Game.NoErrors();
        }
    }

    [Fact]
    public void AnUnknownStoredSessionShowsTheExpiredPanelAndSignsOut()
    {
        using (GameServer server = new GameServer())
        {
            string data = StartMenu(server);
            Engine.Click("button_fb_login");
            Game.Until(() => UserManager.isUserLoggedIn);
            // The stored session token is replaced by one the server never issued, so the next
            // start must treat the session as expired.
            PlayerPrefs.SetString("USER_SESSION_TOKEN", "stale-token");

            StartMenu(server, data);
            Game.Until(() => LoginManagement.instance.sessionExpiredPanel.activeSelf);
            Assert.False(UserManager.isUserLoggedIn);
            Assert.False(FB.IsLoggedIn);
            // The expired session clears the stored token and signs out of Facebook as well.
            Assert.Equal("", PlayerPrefs.GetString("USER_SESSION_TOKEN"));
            Assert.Equal("Offline", LoginManagement.instance.text_username.text);
        }
    }

    [Fact]
    public void UnderMaintenanceOnlineAndFriendsShowTheMaintenancePanel()
    {
        // The server starts with MAINTENANCE set to "1". Both online play and play-with-friends
        // must then show the maintenance panel instead of their own panels.
        using (GameServer server = new GameServer(new Dictionary<string, string> { { "MAINTENANCE", "1" } }))
        {
            StartMenu(server);
            SignInAsGuest();
            MenuHandler menu = Game.Find<MenuHandler>();
            Engine.Call("MenuHandler", "OnlineMultiplayer");
            Assert.True(menu._serverMaintenancePanel.activeSelf);
            Assert.False(menu.scoreCollectionPanel.activeSelf);
            Engine.Call("MenuHandler", "DeactivateServerMaintenancePanel");
            Engine.Call("MenuHandler", "PlayWithFriends");
            Assert.True(menu._serverMaintenancePanel.activeSelf);
            Assert.False(menu._playwithfrndPanel.activeSelf);
        }
    }

    [Fact]
    public void NetworkOffDropsTheSocketAndShowsTheInternetPanelAndTheFetchStartsAgainWhenItIsBack()
    {
        using (GameServer server = new GameServer())
        {
            Game.Boot("MENU", null, server.Url);
            Game.Until(() => MultiplayerManager.instance.IsSocketAvailableAndOpen());
            MenuHandler menu = Game.Find<MenuHandler>();
            // Game.Printed collects what the block writes to the console. The asserts after it can
            // then search the log for socket messages.
            string printed = Game.Printed(() =>
            {
                NetworkConnectivity.SetConnected(false);
                Assert.True(menu._internetNotReachable.activeSelf);
                // While the network is off, the guest button does not open the loading panel.
                Engine.Click("button_firebase_guests_login");
                Assert.False(LoginManagement.instance.panel_loading.activeSelf);
                System.Threading.Thread.Sleep(500);

                // When the network returns, the internet panel hides and a new socket must open.
                NetworkConnectivity.SetConnected(true);
                Assert.False(menu._internetNotReachable.activeSelf);
                Game.Until(() => MultiplayerManager.instance.IsSocketAvailableAndOpen());
                System.Threading.Thread.Sleep(500);
                Engine.Run(0.1f);
            });
            // The new socket replaces the dropped one, which no longer comes back beside it.
            Assert.Contains("Creating socket connection", printed);
            Assert.DoesNotContain("Re-Connected", printed);
        }
    }

    [Fact]
    public void PlayerStatsShowTheSignedInUserOrOfflineAndTheInviteReachesFacebook()
    {
        using (GameServer server = new GameServer())
        {
            StartMenu(server);
            LoginManagement login = LoginManagement.instance;
            // Before anyone signs in, the stats panel shows "Offline" as the name.
            login.ShowUserInfo();
            Assert.True(login._playerStatsPanel.activeSelf);
            Assert.Equal("Offline", login._unameText.text);
            login.HideUserInfo();

            Engine.Click("button_fb_login");
            Game.Until(() => UserManager.isUserLoggedIn);
            Engine.Run(0.5f);
            login.ShowUserInfo();
            Assert.Equal(login.text_username.text, login._unameText.text);
            Assert.Equal("Level : 1", login._userLevelText.text);
            Assert.Equal("0", login._winCount.text);
            // A fresh Facebook user shows level 1, 0 wins and 1000 coins.
            Assert.Equal("1000", login._coinCount.text);

            string printed = Game.Printed(() =>
            {
                Engine.Call("MenuHandler", "FBRequest");
                Engine.Run(0.1f);
            });
            // The invite counts as sent when the printed output holds the quoted word request.
            Assert.Contains("\"request\"", printed);
        }
    }
}
