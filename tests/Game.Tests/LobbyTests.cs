/*
 * Drives the lobby through its scene object and checks what ends up on screen, in saved data and
 * in the calls recorded for the Android activity. Each test starts from the constructor's reset of
 * the static game state and a fresh temporary save folder. Most tests then build a lobby with
 * Lobby after saving a player, so the lobby reads that player when it starts. Tests move game time
 * forward by passing seconds to Engine.Run, which lets them step countdowns, cooldowns and loading
 * bars frame by frame. Match requests go over HTTP, either to a local MatchServer on a free port
 * or to a closed port where the request fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The lobby's jobs, run through the example lobby's objects.
/// </summary>
public class LobbyTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own directory. It becomes
    /// the save location, and Dispose removes it.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public LobbyTests()
    {
        // Each test runs on a new instance, but static values carry over between tests, so every
        // static the lobby reads is reset here. Android as the platform lets the bridge record
        // calls, a free-gift time of 0 starts with no cooldown, and a null battle player starts
        // with no opponent.
        Application.persistentDataPath = folder;
        Application.platform = RuntimePlatform.Android;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GlobalVariable.adStatus = true;
        GlobalVariable.freeGiftTime = 0;
        GlobalVariable.battlePlayer = null;
        // A closed loopback port, so no test reaches the game's own server address.
        GlobalVariable.matchServerUrl = "http://127.0.0.1:" + FreePort();
        // Clears replies so that an answer set by one test, such as videoAdIsReady, is not read by
        // the next.
        AndroidJavaObject.replies.Clear();
    }

    public void Dispose()
    {
        // Deletes the save folder and everything in it.
        Directory.Delete(folder, true);
    }

    // Saves a player for the next start, then starts the lobby.
    static LobbyScene Lobby(int whistles, string name = "")
    {
        GameData.Load();
        GameData.Set<Player>("Player", new Player(name, 0, whistles, 0, 0));
        GameData.Save();
        // Clears calls made before the lobby exists, so the list holds only what the lobby does
        // from its start, such as hideBanner.
        AndroidJavaObject.calls.Clear();
        return new LobbyScene();
    }

    static Player SavedPlayer()
    {
        // Reloads from disk so the result is what was saved, not what is only in memory.
        GameData.Load();
        return GameData.Get<Player>("Player", null);
    }

    static List<string> Calls()
    {
        // Joins each recorded call's parts with spaces, so { "pay", "P1", "6" } becomes "pay P1
        // 6".
        return AndroidJavaObject.calls.Select(call => string.Join(" ", call)).ToList();
    }

    static int FreePort()
    {
        // Port 0 lets the system pick an unused loopback port. The listener stops at once so the
        // caller can bind the port or leave it closed.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public void SavedPlayerAndLoginDataReadBackAfterLoad()
    {
        GameData.Load();
        GameData.Set<Player>("Player", new Player("Ann", 3, 25, 7, 4));
        GameData.SetInt("LoginDays", 2);
        GameData.Save();
        // This value is changed after Save and never saved, so the reload inside SavedPlayer
        // brings back 2.
        GameData.SetInt("LoginDays", 9);

        Player player = SavedPlayer();

        Assert.Equal(("Ann", 3, 25, 7, 4), (player.playerName, player.playerIcon, player.playerWhistle, player.playerBall, player.playerWins));
        Assert.Equal(2, GameData.GetInt("LoginDays", 0));
    }

    [Fact]
    public void StartPlaysLobbyMusicHidesBannerShowsSavedWhistlesThenTitle()
    {
        LobbyScene lobby = Lobby(25);

        // The clip name is read only while music plays, so silence compares as null.
        Assert.Equal("lobbyBGM", lobby.music.isPlaying ? lobby.music.clip.name : null);
        Assert.Equal(new[] { "hideBanner" }, Calls());
        Assert.Equal("25", lobby.menu.whistleCount.text);
        Assert.Equal(1, GameData.Get<BallModel>("BALL_0", null).status);
        Assert.False(lobby.menu.title.activeSelf);
        // The title is hidden at start and shows after half a second of game time.
        Engine.Run(0.5f);
        Assert.True(lobby.menu.title.activeSelf);
    }

    [Fact]
    public void ProfileNeedsANameAndSavesTheChosenIconAndName()
    {
        LobbyScene lobby = Lobby(0);
        MenuManager menu = lobby.menu;
        // With an empty saved name, PvP opens the profile panel. Completing it without a name
        // keeps the panel open and saves nothing.
        lobby.Do("PvP");
        Assert.True(menu.selectPlayer.activeSelf);
        lobby.Do("SelectPlayerCompleted");
        Assert.True(menu.selectPlayer.activeSelf);
        Assert.Equal("", SavedPlayer().playerName);

        // The icon object named Icon3 is saved as index 2 and shown with the sprite icon3.
        lobby.Do("ChooseIcon Icon3");
        lobby.Do("type Ann");
        lobby.Do("SelectPlayerCompleted");

        Transform me = menu.matchPlayer.transform.Find("Playe1");
        Assert.Equal((false, true), (menu.selectPlayer.activeSelf, menu.matchPlayer.activeSelf));
        Assert.Equal(("icon3", "Ann"), (me.GetComponent<Image>().sprite.name, me.Find("Text").GetComponent<Text>().text));
        Assert.Equal(("Ann", 2), (SavedPlayer().playerName, SavedPlayer().playerIcon));
        // Reopening the profile selects the saved icon and fills in the saved name.
        lobby.Do("ChangePlayerInfo");
        Assert.Equal((true, false), (menu.selectPlayer.activeSelf, menu.matchPlayer.activeSelf));
        Assert.Equal(("Icon3", "Ann"), (menu.iconChoose.parent.name, menu.playerName.text));
    }

    [Fact]
    public void MatchPaysFiveWhistlesAndStartsABattleAgainstTheServersPlayer()
    {
        // The server listens on its own free port and answers with one player name, replacing the
        // closed port set in the constructor.
        int port = FreePort();
        HttpListener server = MatchServer.Start(port, new[] { "Zed" });
        GlobalVariable.matchServerUrl = "http://127.0.0.1:" + port;
        LobbyScene lobby = Lobby(12, "Ann");
        lobby.Do("PvP");
        // A match costs five whistles: 12 - 5 = 7, shown and saved at once.
        lobby.Do("StartMatch");
        Assert.Equal(("7", 7), (lobby.menu.whistleCount.text, SavedPlayer().playerWhistle));

        Transform opponent = lobby.menu.matchPlayer.transform.Find("Playe2");
        Text countdown = lobby.menu.battleStart.transform.Find("Text").GetComponent<Text>();
        HashSet<string> icons = new HashSet<string>();
        List<string> counted = new List<string> { countdown.text };
        // Steps at 60 frames per second for at most 900 frames, which is 15 seconds of game time,
        // and stops once a level other than 0 loads. Each frame records the opponent's icon and
        // every new countdown text.
        for (int frame = 0; frame < 60 * 15 && Application.loadedLevel == 0; frame++)
        {
            Engine.Run(1 / 60f);
            icons.Add(opponent.GetComponent<Image>().sprite.name);
            if (counted.Last() != countdown.text) counted.Add(countdown.text);
        }
        server.Stop();
        lobby.Do("wait 0");

        // More than two distinct sprites means the opponent's picture kept changing during the
        // search.
        Assert.True(icons.Count > 2);
        Assert.Equal("Zed", opponent.Find("Text").GetComponent<Text>().text);
        // Once the fixed words are stripped, the countdown reads empty, then 3, 2, 1, 0, before
        // the battle loads.
        Assert.Equal(new[] { "", "3", "2", "1", "0" }, counted.Select(text => text.Replace("The game starts in ", "").Replace(" seconds", "")));
        Assert.True(GlobalVariable.isBattle);
        // A PvP battle sets isBattle and uses the green ring, while single play uses the red one.
        Assert.Equal("green ring", lobby.ring.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void MatchWithTheServerDownGetsALocalOpponentAndMatchCloseStopsASearchOrACountdown()
    {
        LobbyScene lobby = Lobby(10, "Ann");
        lobby.Do("PvP");
        lobby.Do("StartMatch");
        // Nothing answers on the constructor's closed port, so the request fails and the opponent
        // gets a name contained in localName. The loop waits up to 10 seconds of game time for the
        // countdown panel.
        for (int frame = 0; frame < 60 * 10 && !lobby.menu.battleStart.activeSelf; frame++) Engine.Run(1 / 60f);
        Assert.Contains(GlobalVariable.battlePlayer.playerName, GlobalVariable.localName);
        Assert.True(lobby.menu.battleStart.activeSelf);
        // This closes during the countdown. Ten more seconds pass and the level stays 0.
        lobby.Do("MatchClose");
        Engine.Run(10);
        Assert.Equal(0, Application.loadedLevel);

        GlobalVariable.battlePlayer = null;
        lobby = Lobby(10, "Ann");
        lobby.Do("PvP");
        lobby.Do("StartMatch");
        // Closing straight after StartMatch, during the search, leaves no opponent, no countdown
        // and lobby music. The five whistles paid stay spent: 10 - 5 = 5.
        lobby.Do("MatchClose");
        Engine.Run(10);
        Assert.Null(GlobalVariable.battlePlayer);
        Assert.False(lobby.menu.battleStart.activeSelf);
        Assert.Equal(("lobbyBGM", 5), (lobby.music.clip.name, SavedPlayer().playerWhistle));
    }

    [Fact]
    public void MatchIsRefusedWithAMessageWithoutFiveWhistlesOrNetwork()
    {
        LobbyScene lobby = Lobby(4, "Ann");
        lobby.Do("PvP");
        lobby.Do("StartMatch");
        // With 4 of the 5 whistles needed, the match is refused and nothing is taken.
        Assert.Equal("Lack of whistle.", lobby.message.text);
        Assert.Equal(4, SavedPlayer().playerWhistle);

        // With enough whistles but no network, the match is refused with its own message. Nothing
        // is taken and the match button stays usable.
        GlobalVariable.currentPlayer.playerWhistle = 10;
        Application.internetReachability = NetworkReachability.NotReachable;
        lobby.Do("StartMatch");
        Assert.Equal("No Network!", lobby.message.text);
        Assert.Equal(10, GlobalVariable.currentPlayer.playerWhistle);
        Assert.True(lobby.menu.matchPlay.interactable);
    }

    [Fact]
    public void SinglePlayCountsTheLoadingUpOneByOneToHundredAndStartsWithTheRedRing()
    {
        LobbyScene lobby = Lobby(0);
        Text progress = lobby.menu.loading.transform.Find("Text").GetComponent<Text>();
        // The progress text has the form N%. It is parsed each frame until a level other than 0
        // loads, capped at 1000 readings.
        lobby.menu.SinglePlay();
        List<int> shown = new List<int> { int.Parse(progress.text.TrimEnd('%')) };
        while (Application.loadedLevel == 0 && shown.Count < 1000)
        {
            Engine.Run(1 / 60f);
            shown.Add(int.Parse(progress.text.TrimEnd('%')));
        }
        lobby.Do("wait 0");

        Assert.Equal((0, 100), (shown.First(), shown.Last()));
        // Each consecutive pair rises by 0 or 1, so the bar counts up without jumps.
        Assert.All(shown.Zip(shown.Skip(1)), step => Assert.InRange(step.Second - step.First, 0, 1));
        Assert.False(GlobalVariable.isBattle);
        Assert.Equal("red ring", lobby.ring.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void ShopArrowsAndSwipesKeepThePageAndTheArrowsInStep()
    {
        LobbyScene lobby = Lobby(0);
        // By the expected row, MoveShop false moves toward the last page and MoveShop true toward
        // the first, and swipe 0 and swipe 1 land on those same two pages. At either end only the
        // arrow pointing back is shown, e.g. ShowShop opens on the first page with just the right
        // arrow.
        string[] arrows = new[] { "ShowShop", "MoveShop false", "MoveShop false", "swipe 0", "MoveShop true", "swipe 1", "MoveShop true" }
            .Select(action => lobby.Do(action))
            .Select(screen => (screen.Contains("leftArrow") ? "<" : "") + (screen.Contains("rightArrow") ? ">" : "")).ToArray();

        Assert.Equal(new[] { ">", "<", "<", ">", ">", "<", ">" }, arrows);
    }

    [Fact]
    public void ExitKeyAndLeaderboardsReachTheActivity()
    {
        LobbyScene lobby = Lobby(0);
        AndroidJavaObject.calls.Clear();
        // Escape sends Back to the activity. The two leaderboard buttons then send one call each,
        // in that order.
        lobby.Do("key Escape");
        lobby.Do("ShowRankScore");
        lobby.Do("ShowRankVs");

        Assert.Equal(new[] { "Back", "showRankByScore", "showRankByVs" }, Calls());
    }

    [Fact]
    public void BridgeSendsStringsGatesAdShowsReadsOnlyTrueAndCallsNothingOffAndroid()
    {
        AndroidJavaObject.calls.Clear();
        // Arguments are passed as strings, so the score 120 arrives as "120".
        FunctionInterface.Pay("P1", "6");
        FunctionInterface.SubmitScore(120);
        // With adStatus false, neither the banner nor the interstitial reaches the activity.
        GlobalVariable.adStatus = false;
        FunctionInterface.ShowBanner();
        FunctionInterface.ShowInterstitialForGamePage();
        Assert.Equal(new[] { new object[] { "pay", "P1", "6" }, new object[] { "submitScoreByScore", "120" } }, AndroidJavaObject.calls);

        // Only the exact reply "true" counts as ready, and "True" reads as false.
        AndroidJavaObject.replies["videoAdIsReady"] = "True";
        Assert.False(FunctionInterface.GetVideoAdStatus());
        AndroidJavaObject.replies["videoAdIsReady"] = "true";
        Assert.True(FunctionInterface.GetVideoAdStatus());

        // Off Android nothing is called, and the video ad reads as not ready.
        Application.platform = RuntimePlatform.LinuxPlayer;
        AndroidJavaObject.calls.Clear();
        FunctionInterface.LoginFacebook();
        Assert.False(FunctionInterface.GetVideoAdStatus());
        Assert.Empty(AndroidJavaObject.calls);
    }

    [Fact]
    public void ThreeDailyGiftsGiveTenTwentyThirtyWhistlesEachAfterACooldown()
    {
        LobbyScene lobby = Lobby(0);
        MenuManager menu = lobby.menu;
        lobby.Do("ShowGift");
        lobby.Do("CloseFreeGift");
        Assert.False(menu.freeGiftPanel.activeSelf);

        for (int gift = 0; gift < 3; gift++)
        {
            lobby.Do("ShowGift");
            // Only the video for the current gift is shown and usable, and one done mark is lit
            // for each gift already taken.
            Assert.Equal(Enumerable.Range(0, 3).Select(i => i == gift), menu.videoGets.Select(video => video.gameObject.activeSelf && video.interactable));
            Assert.Equal(gift, menu.freeGiftDoneBtns.Count(done => done.activeSelf));
            lobby.Do("WatchVideo");
            Assert.False(menu.freeGiftPanel.activeSelf);
            Assert.Equal("Gift get success.", lobby.message.text);
            // The gifts give 10, 20 and 30, so the saved total goes 10, 30, 60.
            Assert.Equal(new[] { 10, 30, 60 }[gift], SavedPlayer().playerWhistle);
            // The cooldown lasts 180 seconds. After 15 seconds, 00:02:45 is left and the button is
            // off; after 165 more it reads Free Gift again.
            Engine.Run(15);
            Assert.Equal(("00:02:45", false), (menu.freeGiftTime.text, menu.freeGift.interactable));
            Engine.Run(165);
            Assert.Equal(("Free Gift", true), (menu.freeGiftTime.text, menu.freeGift.interactable));
        }
        // After the third gift the whole gift group is hidden.
        Assert.False(menu.freeGift.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void ANewDayCountsALoginDayBringsTheGiftsBackAndTracksDayTwoAndFive()
    {
        // A day of year that differs from today: 2 when today is day 1, otherwise 1.
        int otherDay = DateTime.Now.DayOfYear == 1 ? 2 : 1;
        List<string> tracked = new List<string>();
        // Each case saves a login count and a last day, with GiftIndex at 3. A different day adds
        // one login and shows the gifts again, while the same day changes nothing. Traced: 1
        // becomes 2 and tracks TomorrowTurnOn, today tracks nothing, and 4 becomes 5 and tracks
        // FiveDaysTurnOn.
        foreach ((int days, int day) in new[] { (1, otherDay), (2, DateTime.Now.DayOfYear), (4, otherDay) })
        {
            GameData.Load();
            GameData.SetInt("LoginDays", days);
            GameData.SetInt("ToDay", day);
            GameData.SetInt("GiftIndex", 3);
            GameData.Save();
            AndroidJavaObject.calls.Clear();
            LobbyScene lobby = new LobbyScene();
            tracked.Add(string.Join(" ", Calls().Where(call => call.EndsWith("TurnOn"))));
            Assert.Equal(day == otherDay, lobby.menu.freeGift.transform.parent.gameObject.activeSelf);
        }

        Assert.Equal(new[] { "TomorrowTurnOn", "", "FiveDaysTurnOn" }, tracked);
        // Only the last case's count is left saved: 4 + 1 = 5.
        Assert.Equal(5, GameData.GetInt("LoginDays", 0));
    }

    [Fact]
    public void RefreshPlayerInfoShowsTheWhistlesNow()
    {
        LobbyScene lobby = Lobby(5);
        GlobalVariable.currentPlayer.playerWhistle = 42;
        // Raising the refresh event rewrites the whistle text from currentPlayer without starting
        // a new lobby.
        EventsManage.GetInstance().TriigerEvent(EventsKey.RefreshPlayerInfo, null);
        Assert.Equal("42", lobby.menu.whistleCount.text);
    }
}
