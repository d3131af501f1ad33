/*
 * Tests offline play, against the computer and pass-and-play on one device, by booting the menu,
 * starting a game and driving the board through Engine and Game. Helpers set up boards by placing
 * tokens at position indexes directly. Position index n stands on path entry n - 1, and index 0 is
 * a token's home. Several tests force a throw by setting the cowry array or the random seed. Play
 * polls the board and taps for the people at the device until a condition holds.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OfflineTests
{
    /// <summary>
    /// Position indexes the capture tests avoid when they pick a landing square. They are checked
    /// against i + 1, a position index, not a path index.
    /// </summary>
    static readonly int[] safeSquares = { 4, 8, 12, 17, 19, 21, 23 };

    /// <summary>From the menu to a board waiting for the first throw.</summary>
    static void StartVsComputer(string players, string colour, bool boot = true)
    {
        // Pass boot false to start a second game from a menu that is already running, without
        // rebooting.
        if (boot) Game.Boot("MENU");
        Engine.Run(0.2f);
        Engine.Call("MenuHandler", "WithComputer");
        // players and colour are menu toggle names, each switched on with "true".
        Engine.Call("MenuHandler", players, "true");
        Engine.Call("MenuHandler", "Next");
        Engine.Call("MenuHandler", colour, "true");
        Engine.Call("MenuHandler", "PlayGame");
        Game.Until(() => SceneManager.GetActiveScene().name == "MAIN" && GameBoardManager.isPlayerDiceTappable);
    }

    static void StartPassAndPlay(string count, params string[] names)
    {
        Game.Boot("MENU");
        Engine.Run(0.2f);
        Engine.Call("MenuHandler", "LocalMultiplayer");
        Engine.Call("MenuHandler", count);
        // Name fields follow "input" + count + "_" + seat. For example, three names fill input3_1,
        // input3_2 and input3_3.
        for (int i = 0; i < names.Length; i++) Engine.TypeInto("input" + names.Length + "_" + (i + 1), names[i]);
        Engine.Call("MenuHandler", "LocalMPlayerNext");
        Game.Until(() => SceneManager.GetActiveScene().name == "MAIN" && GameBoardManager.isPlayerDiceTappable);
    }

    /// <summary>The people at the device: tap the dice when it waits, then the first spinning token.</summary>
    static void Play(Func<bool> done, bool everySeat, float seconds = 600f)
    {
        // The acting happens inside the Until predicate, so each poll either finds done true or
        // taps once and returns false, until done holds or seconds run out.
        Game.Until(() =>
        {
            if (done()) return true;
            int seat = GameBoardManager.currentPlayerTurnIndex;
            // With everySeat false only seat 0 is tapped for and the computer plays the rest. With
            // true every seat is tapped, as in pass-and-play.
            if (!everySeat && seat != 0) return false;
            if (GameBoardManager.isPlayerDiceTappable) Engine.Click("PlayerDice0");
            Player spinning = Enumerable.Range(0, 4).Select(k => Game.Token(seat, k)).FirstOrDefault(p => p.isRotating);
            // A token is only tapped if none has been tapped yet, so one throw never moves two
            // tokens.
            if (spinning != null && !GameBoardManager.isAnyPlayerTapped) Engine.Click(spinning.name);
            return false;
        }, seconds);
    }

    static void Finished(int seat, int tokens)
    {
        for (int k = 0; k < tokens; k++)
        {
            // Index 24 together with isOnFinalPos marks a token as finished. Callers place a
            // remaining token at 23 so that one more step finishes it.
            Game.Place(seat, k, 24);
            Game.Token(seat, k).isOnFinalPos = true;
        }
    }

    /// <summary>Taps a token after a throw of the given count, as Player.OnMouseDown does.</summary>
    static void MoveWithThrow(Player token, int count)
    {
        // Builds the cowry faces for the wanted count: the first count entries are 0 and the rest
        // are 1, so count 1 gives {0,1,1,1} and count 4 gives {0,0,0,0}. Count 8 gives all ones.
        GameBoardManager.currentCowryFaceArray = count == 8 ? new[] { 1, 1, 1, 1 } : Enumerable.Range(0, 4).Select(i => i < count ? 0 : 1).ToArray();
        GameBoardManager.isPlayerDiceTappable = false;
        // The dice is locked and the token set rotating, as after a real throw, so the click is
        // taken as a move.
        token.StartRotatingChip();
        Engine.Run(0.05f);
        Engine.Click(token.name);
        // The wait grows with the distance walked. For count 4 it is 0.3 × 4 + 0.5 = 1.7 seconds.
        Engine.Run(0.3f * count + 0.5f);
    }

    /// <summary>Throws, taps the first token and waits until it has walked the throw.</summary>
    static int ThrowAndWalkTheFirstToken()
    {
        Engine.Click("PlayerDice0");
        Game.Until(() => Game.Token(0, 0).isRotating);
        // The count is read from the throw the game just made, so the walk can be checked against
        // it.
        int count = TalbeNoUtilities.GetCountOfCowryFromIntArrays(GameBoardManager.currentCowryFaceArray);
        Engine.Run(0.05f);
        Engine.Click("P0K0");
        Game.Until(() => Game.Token(0, 0).GetPositionIndex() == count);
        return count;
    }

    [Fact]
    public void AgainstTheComputerTheTappedTokenWalksItsThrowAndTheComputerAnswers()
    {
        StartVsComputer("TwoPlayer", "_SelectBluePlayer");
        UIManager ui = Game.Find<UIManager>();
        // Picking blue sets the second board sprite and the colour index order {1,3,2,0}.
        Assert.Same(ui.rbgyBoard[1], ui.gameBoardTransform.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(new[] { 1, 3, 2, 0 }, GlobalStorage.instance.cowryTableColorIndex);

        int count = ThrowAndWalkTheFirstToken();
        Engine.Run(0.5f);
        Assert.True(Game.Token(0, 0).transform.position == GlobalStorage.instance.playersPathPositions[0][count - 1]);

        // Plays only our seat until the computer's tokens have moved at all, then waits for the
        // turn to come back to seat 0.
        Play(() => Enumerable.Range(0, 4).Sum(k => Game.Token(1, k).GetPositionIndex()) > 0, false, 60f);
        Game.Until(() => GameBoardManager.currentPlayerTurnIndex == 0 && GameBoardManager.isPlayerDiceTappable);
        Game.NoErrors();
    }

    [Fact]
    public void LeavingDuringAMoveLeavesTheNextGamesTokensTappable()
    {
        StartVsComputer("TwoPlayer", "_SelectRedPlayer");
        Engine.Click("PlayerDice0");
        Game.Until(() => Game.Token(0, 0).isRotating);
        Engine.Run(0.05f);
        Engine.Click("P0K0");
        Engine.Run(0.1f);
        // The leave happens while a tapped token is still walking. The second game, started
        // without a reboot, must still accept the tap in ThrowAndWalkTheFirstToken.
        Assert.True(GameBoardManager.isAnyPlayerTapped);
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(0.1f);
        Engine.Call("UIManager", "Yes");
        Engine.Run(0.1f);
        Assert.Equal("MENU", SceneManager.GetActiveScene().name);

        StartVsComputer("TwoPlayer", "_SelectRedPlayer", false);
        ThrowAndWalkTheFirstToken();
    }

    [Fact]
    public void FinishingFirstAgainstThreeComputersSkipsTheFinishedSeatAndRanksEveryone()
    {
        StartVsComputer("FourPlayer", "_SelectYellowPlayer");
        // Seeds the random generator so the computer throws are repeatable.
        UnityEngine.Random.InitState(1);
        Assert.Same(Game.Find<UIManager>().rbgyBoard[3], Game.Find<UIManager>().gameBoardTransform.GetComponent<SpriteRenderer>().sprite);
        // Seats 0 to 2 each need a throw of 1 to finish. The Play limit of 3000 seconds leaves
        // room for long runs of other throws.
        for (int seat = 0; seat < 3; seat++)
        {
            Finished(seat, 3);
            Game.Place(seat, 3, 23);
        }
        UIManager ui = Game.Find<UIManager>();
        Play(() => ui.winPanel.activeSelf, false, 3000f);

        Assert.True(ui.homeButton.activeSelf);
        // Our seat finishes first. The other rows hold the three computers, and Computer3 is last.
        Assert.Equal("You", ui.winnerListParent[0].transform.GetChild(1).GetComponent<Text>().text);
        string[] names = Enumerable.Range(0, 4).Select(i => ui.winnerListParent[i].transform.GetChild(1).GetComponent<Text>().text).ToArray();
        Assert.Equal(new[] { "Computer1", "Computer2", "Computer3", "You" }, names.OrderBy(n => n));
        Assert.Equal("Computer3", names[3]);

        // Escape on the win screen goes straight back to the menu.
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(0.1f);
        Assert.Equal("MENU", SceneManager.GetActiveScene().name);
        Game.NoErrors();
    }

    [Fact]
    public void PassAndPlayThrowsForEachSeatInTurnAndLeavingRanksTheWinnerFirst()
    {
        StartPassAndPlay("ThreeP", "Ann", "Bob", "Cy");
        UIManager ui = Game.Find<UIManager>();
        Assert.Equal(new[] { "Ann", "Bob", "Cy" }, ui.playerNameTexts.Take(3).Select(t => t.text));
        // Only Ann's seat is set to finish quickly. Play taps for every seat until she is marked
        // won, then keeps playing until the turn reaches seat 2.
        Finished(0, 3);
        Game.Place(0, 3, 23);

        Play(() => ui.playerWonText[0].enabled, true);
        Assert.Equal("WON", ui.playerWonText[0].text);
        Play(() => GameBoardManager.currentPlayerTurnIndex == 2, true);
        // Bob's seat has moved at least one token, which shows that the seat after the finished
        // one gets real throws.
        Assert.Contains(Enumerable.Range(0, 4), k => Game.Token(1, k).GetPositionIndex() > 0);

        // Leaving ranks Ann, Bob and Cy in seat order. The fourth row stays hidden in a three-seat
        // game.
        Engine.Call("UIManager", "LeaveGame");
        Engine.Run(0.5f);
        Assert.True(ui.winPanel.activeSelf);
        Assert.Equal(new[] { "Ann", "Bob", "Cy" }, ui.winnerListParent.Take(3).Select(r => r.transform.GetChild(1).GetComponent<Text>().text));
        Assert.False(ui.winnerListParent[3].activeSelf);
        Game.NoErrors();
    }

    [Fact]
    public void EscapeStopsGameTimeNoResumesAndYesGoesBackToTheMenu()
    {
        StartPassAndPlay("FourP", "A", "B", "C", "D");
        UIManager ui = Game.Find<UIManager>();
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(0.1f);
        Assert.True(ui.escapePanel.activeSelf);
        // The escape dialog sets timeScale to 0. A dice tap during the pause moves nothing, even
        // after three seconds of running.
        Assert.Equal(0f, Time.timeScale);

        Engine.Click("PlayerDice0");
        Engine.Run(3f);
        Assert.DoesNotContain(Enumerable.Range(0, 4), k => Game.Token(0, k).isRotating);
        Engine.Call("UIManager", "No");
        // No further tap is made after No, so the token that starts rotating comes from the tap
        // made during the pause.
        Game.Until(() => Game.Token(0, 0).isRotating);

        Engine.PressKey(KeyCode.Escape);
        Engine.Run(0.1f);
        Engine.Call("UIManager", "Yes");
        Engine.Run(0.1f);
        Assert.Equal("MENU", SceneManager.GetActiveScene().name);
        // Yes returns to the menu with timeScale back at 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void BackOnTheMenuWithNothingOpenAsksToQuitAndYesQuits()
    {
        Game.Boot("MENU");
        Engine.Run(0.2f);
        MenuHandler menu = Game.Find<MenuHandler>();
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(0.1f);
        Assert.True(menu.escapePanel.activeSelf);
        Engine.Call("MenuHandler", "Yes");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void MenuSettingsAreStoredAndApplied()
    {
        Game.Boot("MENU");
        Engine.Run(0.2f);
        SoundsManager sounds = SoundsManager.instance;
        Assert.True(sounds.musicSource.isPlaying);

        // The three menu toggles are stored as 0 at once. Music stops, and an effect played
        // afterwards stays silent.
        Engine.Click("musicImage");
        Engine.Click("soundImage");
        Engine.Click("vibrationToggle");
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Assert.Equal(0, PlayerPrefs.GetInt("vibration"));
        Assert.False(sounds.musicSource.isPlaying);
        sounds.PlayKillSound();
        Assert.False(sounds.effectsSource.isPlaying);

        // The list is cleared so the count of 2 covers only these three calls. Sharing puts its
        // text in lastSharedText instead of opening a URL.
        Application.openedURLs.Clear();
        Engine.Call("MenuHandler", "RateGame");
        Engine.Call("MenuHandler", "Like");
        Engine.Call("MenuHandler", "ShareGame");
        Assert.Equal(2, Application.openedURLs.Count);
        Assert.Contains("Download for Android", ShareBunch.GetInstance().lastSharedText);

        // Rebooting with the persistent data path checks that the stored music setting is read
        // back and applied on start.
        Game.Boot("MENU", Application.persistentDataPath);
        Engine.Run(0.2f);
        Assert.False(Game.Find<MenuHandler>().musicImage.isOn);
        Assert.False(SoundsManager.instance.musicSource.isPlaying);
    }

    [Fact]
    public void InGameSettingsAndTheInfoPanelShowEntryAndPrize()
    {
        StartVsComputer("FourPlayer", "_SelectRedPlayer");
        UIManager ui = Game.Find<UIManager>();
        // With the entry set to 500, a four-player info panel shows entry 500, first prize 1500
        // and second prize 500.
        PlayerPrefs.SetInt("gamecoin", 500);
        Engine.Call("UIManager", "OpenInfoPanel");
        Assert.Equal("500", ui.roomCoinsField[0].transform.GetChild(2).GetComponent<Text>().text);
        Assert.Equal("1500", ui.roomCoinsField[1].transform.GetChild(3).GetComponent<Text>().text);
        Assert.Equal("500", ui.roomCoinsField[2].transform.GetChild(3).GetComponent<Text>().text);

        Engine.Call("UIManager", "Setting");
        // Setting opens the panel whose Sound and Music calls store 0 and swap the sound icon.
        // Dice sounds stay silent afterwards.
        Engine.Call("UIManager", "Sound");
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Assert.Same(ui.soundOffSprite, ui.soundImage.sprite);
        SoundsManager.instance.PlayDiceThrowSounds();
        Assert.False(SoundsManager.instance.effectsSource.isPlaying);
        Engine.Call("UIManager", "Music");
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
    }

    [Fact]
    public void TwoPlayerInfoPanelShowsDoubleTheEntry()
    {
        StartVsComputer("TwoPlayer", "_SelectRedPlayer");
        UIManager ui = Game.Find<UIManager>();
        PlayerPrefs.SetInt("gamecoin", 500);
        Engine.Call("UIManager", "OpenInfoPanel");
        // In a two-player game the prize is 1000 and the second-prize field is hidden.
        Assert.Equal("1000", ui.roomCoinsField[1].transform.GetChild(3).GetComponent<Text>().text);
        Assert.False(ui.roomCoinsField[2].activeSelf);
    }

    [Fact]
    public void CaptureSendsTheVictimHomeAndGivesAnotherThrow()
    {
        StartVsComputer("FourPlayer", "_SelectRedPlayer");
        Vector3[][] paths = GlobalStorage.instance.playersPathPositions;
        // a is the first path index from 1 to 20 whose square is also among seat 1's first 20
        // squares and whose position index a + 1 is not safe. b is that square's index on seat 1's
        // path. Seat 1's token is placed at b + 1, on that square, and ours at a, one step short.
        // A throw of 1 then lands ours on it.
        int a = Enumerable.Range(1, 20).First(i => !safeSquares.Contains(i + 1) && paths[1].Take(20).Any(p => p == paths[0][i]));
        int b = Array.FindIndex(paths[1], p => p == paths[0][a]);
        Game.Place(0, 0, a);
        Game.Place(1, 0, b + 1);
        Vector3 home = GlobalStorage.instance.playerPositions[1][0];

        MoveWithThrow(Game.Token(0, 0), 1);
        // The wait grows with b because the victim walks back along its path.
        Engine.Run(b * 0.15f + 1f);
        Assert.Equal(0, Game.Token(1, 0).GetPositionIndex());
        Assert.True(Game.Token(1, 0).transform.position == home);
        // After the capture the turn stays with seat 0 and the dice is tappable again.
        Assert.Equal(0, GameBoardManager.currentPlayerTurnIndex);
        Assert.True(GameBoardManager.isPlayerDiceTappable);
    }

    [Fact]
    public void SafeSquaresShareWithoutCaptureAndSameColourTokensStack()
    {
        StartVsComputer("FourPlayer", "_SelectRedPlayer");
        // Our tokens at 10 and 6: a throw of 4 brings the second one onto the first. Both shrink
        // to half scale, and the turn stays with seat 0.
        Game.Place(0, 1, 10);
        Game.Place(0, 2, 6);
        MoveWithThrow(Game.Token(0, 2), 4);
        Assert.Equal(0, GameBoardManager.currentPlayerTurnIndex);
        Assert.True(GameBoardManager.isPlayerDiceTappable);
        Assert.Equal(0.5f, Game.Token(0, 1).transform.localScale.x);
        Assert.Equal(0.5f, Game.Token(0, 2).transform.localScale.x);

        Vector3[][] paths = GlobalStorage.instance.playersPathPositions;
        // b is the index on seat 1's path of our path[7]. With seat 1's token at b + 1 and ours
        // moved from 7 to 8, both stand on that square. Index 8 is in safeSquares, so there is no
        // capture: the red token stays at b + 1, both are half scale and they sit 0.14 apart on x.
        int b = Array.FindIndex(paths[1], p => p == paths[0][7]);
        Game.Place(1, 0, b + 1);
        Game.Place(0, 0, 7);
        MoveWithThrow(Game.Token(0, 0), 1);
        Assert.Equal(b + 1, Game.Token(1, 0).GetPositionIndex());
        Assert.Equal(0.5f, Game.Token(0, 0).transform.localScale.x);
        Assert.Equal(0.5f, Game.Token(1, 0).transform.localScale.x);
        Assert.Equal(0.14f, Game.Token(1, 0).transform.position.x - Game.Token(0, 0).transform.position.x, 3);
    }

    [Fact]
    public void BoardRulesBoundTheMoveChooseTheCapturingTokenAndSkipFinishedSeats()
    {
        StartVsComputer("FourPlayer", "_SelectRedPlayer");
        GameBoardManager board = GameBoardManager.instance;
        Game.Place(0, 0, 20);
        // From index 20 a move of 4 is allowed and a move of 5 is not.
        Assert.False(Game.Token(0, 0).GetMovableStatus(5));
        Assert.True(Game.Token(0, 0).GetMovableStatus(4));

        Vector3[][] paths = GlobalStorage.instance.playersPathPositions;
        // a runs from 2 to 21 so that a - 1 is a valid start. The victim square is seat 1's
        // path[a], found on our path. With seat 1 at a - 1, a throw of 2 reaches position a + 1,
        // which is path[a], the victim. A throw of 1 reaches path[a - 1], so only 2 forecasts a
        // capture.
        int a = Enumerable.Range(2, 20).First(i => !safeSquares.Contains(i + 1) && paths[0].Take(20).Any(p => p == paths[1][i]));
        int victim = Array.FindIndex(paths[0], p => p == paths[1][a]);
        Game.Place(1, 0, a - 1);
        Game.Place(0, 1, victim + 1);
        Assert.True(board.EnemyForecasting(Game.Token(1, 0).gameObject, 2));
        Assert.False(board.EnemyForecasting(Game.Token(1, 0).gameObject, 1));

        // With all of seat 1's tokens finished, advancing from seat 0 skips to seat 2, and the
        // dice handler follows to id 2.
        Finished(1, 4);
        GameBoardManager.currentPlayerTurnIndex = 0;
        board.ManagePlayerCounter();
        Assert.Equal(2, GameBoardManager.currentPlayerTurnIndex);
        Assert.Equal(2, board.PlayerDiceTapHandlerRef.id);
    }

    [Fact]
    public void ASecondFourInARowIsReplaced()
    {
        StartPassAndPlay("TwoP", "A", "B");
        // Finds a seed whose four draws are all 0. Setting diceFour[0] by reflection marks a
        // previous four-in-a-row for seat 0.
        int seed = Enumerable.Range(0, 10000).First(s => { var r = new System.Random(s); return Enumerable.Range(0, 4).All(i => r.Next(0, 2) == 0); });
        FieldInfo fours = typeof(GameBoardManager).GetField("diceFour", BindingFlags.Static | BindingFlags.NonPublic);
        ((int[])fours.GetValue(null))[0] = 1;
        UnityEngine.Random.InitState(seed);
        Engine.Click("PlayerDice0");
        Engine.Run(0.2f);
        // After the throw the marker is cleared and the fourth face reads 0.
        Assert.Equal(0, ((int[])fours.GetValue(null))[0]);
        Assert.Equal(0, GameBoardManager.currentCowryFaceArray[3]);
    }

    [Fact]
    public void TwoPlayerBoardsSwapPathsAndColours()
    {
        StartVsComputer("TwoPlayer", "_SelectGreenPlayer");
        GlobalStorage storage = GlobalStorage.instance;
        // Choosing green in a two-player game makes seat 1 use the _tempPath and _tempInitial
        // arrays themselves, the G colours and the index order {2,0,3,1}.
        Assert.Same(storage._tempPath[1], storage.playersPathPositions[1]);
        Assert.Same(storage._tempInitial[1], storage.playerPositions[1]);
        Assert.Equal(storage.GtempplayerColors, storage.playerColors);
        Assert.Equal(new[] { 2, 0, 3, 1 }, storage.cowryTableColorIndex);
        Assert.True(Game.Token(1, 0).transform.position == storage._tempInitial[1][0]);
    }

    [Fact]
    public void TurnTimerTurnsRedAtFiveSecondsSubtractsTimeAwayAndTimesOutTheBoard()
    {
        StartVsComputer("TwoPlayer", "_SelectRedPlayer");
        Image bar = Game.Obj("multiplayerTurnIndicater0").transform.GetChild(1).GetComponent<Image>();
        LudoGameTimer.instance.StartTimer(20f, bar);
        Engine.Run(1f);
        // One second into a 20-second start the bar is green at 22/23 fill, to two decimal places.
        Assert.Equal(Game.Find<LudoGameTimer>().GREEN, bar.color);
        Assert.Equal(22f / 23f, bar.fillAmount, 2);

        // Pausing for 1.5 s of wall-clock time and resuming takes about that much off the fill,
        // bringing it to between 20/23 and 20.6/23.
        Engine.Pause(true);
        System.Threading.Thread.Sleep(1500);
        Engine.Pause(false);
        Engine.Run(0.02f);
        Assert.InRange(bar.fillAmount, 20f / 23f, 20.6f / 23f);

        Engine.Run(16f);
        // The bar turns red near the end. When time runs out the bar hides and the dice locks.
        Assert.Equal(Game.Find<LudoGameTimer>().RED, bar.color);
        Engine.Run(5f);
        Assert.False(bar.enabled);
        Assert.False(GameBoardManager.isPlayerDiceTappable);

        // Away for longer than the turn has left: it times out on return.
        LudoGameTimer.instance.StartTimer(20f, bar);
        // After 22.5 s the turn has already run out, so it is timed out on resume.
        Engine.Run(22.5f);
        Engine.Pause(true);
        System.Threading.Thread.Sleep(1500);
        Engine.Pause(false);
        Engine.Run(0.02f);
        Assert.False(bar.enabled);
    }
}
