/*
 * Boots the game against the leaderboard web API set up by WithWebApi, using LeaderboardFlow as
 * the screen flow. The tests drive the game by publishing tournament events, opening screens and
 * calling debug actions captured from the bus. They wait by ticking the player loop until
 * LeaderboardManager's flags show that a request has finished, and they replace server.now to move
 * across week boundaries. Rival posts straight to the API under its own session to put other
 * players on the board. The pure-data tests build LeaderboardRanksServerData from JSON made by
 * Ranks and Player.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AlraVex;
using Jalbelio.Currencies;
using Jalbelio.Events;
using Jalbelio.Leaderboard;
using Jalbelio.Navigation;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;
using UnityStandIn;
using Xunit;
using static StartTests;

/// <summary>
/// The weekly leaderboard against the web API stand-in, started here on a free port that the
/// settings point at; the game boots as the host boots it, with the leaderboard screens in its flow.
/// </summary>
public class LeaderboardTests : WithWebApi
{
    const long Week = Server.WebApi.WeekSeconds;
    /// <summary> A Monday 00:00 UTC: the start of a week of the stand-in. </summary>
    const long Monday = 4 * 86400 + 2900 * Week;
    /// <summary>
    /// Shared by every Rival call.
    /// </summary>
    static readonly HttpClient http = new HttpClient();
    /// <summary>
    /// Static so that LeaderboardFlow, which the boot creates by type name, can fill it; Boot
    /// clears it first.
    /// </summary>
    static readonly Dictionary<string, UnityAction> debugActions = new Dictionary<string, UnityAction>();

    /// <summary>
    /// Quantities of every Magic grant published after Boot.
    /// </summary>
    readonly List<int> magicGiven = new List<int>();
    LeaderboardManager ldb;

    /// <summary>
    /// Boot names this class in the config as the screen flow. Setup registers the leaderboard
    /// nodes and captures every debug function by name. ApplicationStartMetaScreen is registered
    /// with a null node and an empty screen list.
    /// </summary>
    public class LeaderboardFlow : IScreenFlow
    {
        public void Setup(Manager nav, IEventBus bus)
        {
            bus.AddListener<DebugChannel.AddDebugFunction>(this, e => debugActions[e.name] = e.function);
            bus.Publish(new StickyChannel.RegisterNode("ApplicationRoot", new ApplicationRootNode()));
            bus.Publish(new StickyChannel.RegisterNode("ApplicationStartMetaScreen", null));
            bus.Publish(new StickyChannel.RegisterNode("LeaderboardWinScreen", new LeaderboardWinNode()));
            bus.Publish(new StickyChannel.RegisterNode("LeaderboardLoseScreen", new LeaderboardLoseNode()));
            bus.Publish(new StickyChannel.RegisterNode("LeaderboardRewardScreen", new LeaderboardRewardNode()));
        }

        public Dictionary<string, MHScreen[]> GetScreens()
        {
            return new Dictionary<string, MHScreen[]> { { "ApplicationStartMetaScreen", new MHScreen[0] } };
        }
    }

    /// <summary>
    /// Boots the game and waits for the user's data to be sent and the first ranks to come back.
    /// </summary>
    void Boot(bool waitForRanks = true)
    {
        debugActions.Clear();
        // The flow is named by its assembly-qualified name so the boot can find the type from the
        // string.
        ConfigManager.ConfigMain.Screen_flow = typeof(LeaderboardFlow).AssemblyQualifiedName;
        Host.Boot.Start();
        // The provider request is sticky, so ldb is set inside AddListener, before the wait below
        // reads it.
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<LeaderboardManager>>(this, e => ldb = e.instance);
        EventBus.Instance.AddListener<CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>>(this, e => magicGiven.Add(e.quantity));
        if (waitForRanks)
        {
            // Waits until the first connection has been made and no ranks request is in flight.
            TickUntil(() => ldb.connectionEstablied && !ldb.rankRequestInprogress);
        }
    }

    /// <summary>
    /// Advances simulated time one frame at a time and sleeps 1 ms, so real network replies can
    /// arrive between ticks; it fails after 20 wall-clock seconds.
    /// </summary>
    internal static void TickUntil(Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
            PlayerLoop.Tick(PlayerLoop.FrameSeconds);
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// Counts wall-clock seconds, not simulated ones, while still ticking the loop.
    /// </summary>
    static void TickFor(double seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        TickUntil(() => clock.Elapsed.TotalSeconds > seconds);
    }

    /// <summary>
    /// A tournament ends; waits for the fetch it starts.
    /// </summary>
    void EndTournament(bool won)
    {
        EventBus.Instance.Publish(new TournamentChannel.TournamentEnded(won));
        // Ending a tournament starts a ranks fetch; this waits for it to finish.
        TickUntil(() => !ldb.rankRequestInprogress);
    }

    /// <summary>
    /// Another player, under their own session, sends their data and wins.
    /// </summary>
    void Rival(string name, int wins)
    {
        // Posts UserData and then Ranks with wins as points; the client_session header set to name
        // makes each rival a separate player on the server.
        foreach (string request in new[] { "UserData", "Ranks" })
        {
            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, ConfigManager.ConfigUrls.Mhapi_base + "/leaderboard/v1/" + request);
            message.Content = new FormUrlEncodedContent(new Dictionary<string, string> { { "game", "editor" }, { "name", name }, { "type", "global_weekly" }, { "points", wins.ToString() } });
            message.Headers.Add("client_session", name);
            http.Send(message).EnsureSuccessStatusCode();
        }
    }

    static void Open(MHScreen screen, object args = null)
    {
        EventBus.Instance.Publish(new NavigationChannel.Open(screen, args));
        // Four simulated seconds let the screen open and its row animations finish.
        PlayerLoop.Run(4f);
    }

    /// <summary>
    /// The visible rows of the open ranks screen, top first: "rank name points", "*" on the user's.
    /// </summary>
    static string[] Rows(string screen)
    {
        // Rows are sorted by their slot after the animation, not by their order in the hierarchy.
        return GameObject.Find(Modals + screen + "/Content/LeaderboardRanks/Elements").GetComponentsInChildren<LeaderboardRankRowViewModel>()
            .OrderBy(r => r.orderInModalAfterAnim)
            .Select(r => r.rankNumber.text + " " + r.playerName.text + " " + r.pointsNumber.text + (r.me.activeSelf ? " *" : "")).ToArray();
    }

    /// <summary>
    /// Wins not yet sent are stored under a key built from the session id and the last known week
    /// version, so this reads 0 once a request has carried them.
    /// </summary>
    static int PendingWins()
    {
        int version = (int)MHPlayerPrefs.GetPref(PrefType.INT, "ldb_last_known_version_GLOBAL_WEEKLY", 0);
        return (int)MHPlayerPrefs.GetPref(PrefType.INT, "ldb_wins_" + MHSessionID.Get() + "_GLOBAL_WEEKLY_" + version, 0);
    }

    [Fact]
    public void AWonTournamentIsSentAndTheRanksScreenListsTheRowsAndTheUsersRise()
    {
        // Ann has 2 wins before the user plays.
        Rival("Ann", 2);
        Boot();

        EndTournament(true);
        Open(new MHNavigationChannel.LeaderboardWinScreen(Manager.ScreenType.Modal));
        // One win puts the user second, under Ann's 2.
        Assert.Equal(new[] { "1 Ann 2", "2 You 1 *" }, Rows("LeaderboardWinScreen"));
        Tap(Modals + "LeaderboardWinScreen/CloseButton");

        EndTournament(true);
        EndTournament(true);
        // Three wins pass Ann's 2, so the new ranks carry a rank-up animation and the user is
        // shown first.
        Assert.True(ldb.GetLatestRank(LeaderboardTypes.Types.GLOBAL_WEEKLY).UserIsInLeaderboardAndHasRankUpAnimation());
        Open(new MHNavigationChannel.LeaderboardWinScreen(Manager.ScreenType.Modal));
        Assert.Equal(new[] { "1 You 3 *", "2 Ann 2" }, Rows("LeaderboardWinScreen"));
    }

    [Fact]
    public void TheTimerShowsTheWeeksTimeLeftAndLastWeeksRewardIsShownAndGivenOnce()
    {
        // Sets now 2 days, 5 hours and 30 seconds before the week ends, so the timer reads "2d
        // 05h".
        long now = Monday + Week - (2 * 86400 + 5 * 3600 + 30);
        server.now = () => now;
        Boot();
        EndTournament(true);
        Open(new MHNavigationChannel.LeaderboardWinScreen(Manager.ScreenType.Modal));
        Assert.Equal("2d 05h", GameObject.Find(Modals + "LeaderboardWinScreen/Content/LeaderboardRanks/Timer/DaysHoursMinsSecs").GetComponent<UnityEngine.UI.Text>().text);
        Tap(Modals + "LeaderboardWinScreen/CloseButton");

        // Moving one week on closes the week in which the user was first; the reward screen shows
        // rank 1 and 10, and claiming it grants 10 magic and closes the screen.
        now += Week;
        EndTournament(false);
        Open(new MHNavigationChannel.LeaderboardRewardScreen(Manager.ScreenType.Modal));
        Assert.Equal("1", GameObject.Find(Modals + "LeaderboardRewardScreen/Content/LeaderboardReward/Rank").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("10", GameObject.Find(Modals + "LeaderboardRewardScreen/Content/LeaderboardReward/Reward").GetComponent<UnityEngine.UI.Text>().text);
        Tap(Modals + "LeaderboardRewardScreen/Content/LeaderboardReward/ClaimButton");
        Assert.Null(GameObject.Find(Modals + "LeaderboardRewardScreen"));
        Assert.Equal(new[] { 10 }, magicGiven);

        EndTournament(false);
        // The reward is given once: the screen does not open again and no more magic is granted.
        Open(new MHNavigationChannel.LeaderboardRewardScreen(Manager.ScreenType.Modal));
        Assert.Null(GameObject.Find(Modals + "LeaderboardRewardScreen"));
        Assert.Equal(new[] { 10 }, magicGiven);
    }

    [Fact]
    public void TheDebugMenuOpensTheScreensMakesFakeUsersAndDeletesTheUser()
    {
        Boot();
        // Ordinal order puts the upper-case names before the lower-case ones.
        Assert.Equal(new[] { "LDB +2", "LDB fake 5 users", "LDB purge", "LDB refresh", "Open LDB Reward", "Open LDB lose", "Open LDB win" }, debugActions.Keys.Where(k => k.Contains("LDB")).OrderBy(k => k, StringComparer.Ordinal));

        // The fake users are created and given 1.5 seconds to land before +2 gives the user points
        // and refreshes the ranks.
        debugActions["LDB fake 5 users"]();
        TickFor(1.5);
        debugActions["LDB +2"]();
        TickUntil(() => !ldb.rankRequestInprogress);
        LeaderboardRanksServerData ranks = ldb.GetLatestRank(LeaderboardTypes.Types.GLOBAL_WEEKLY);
        Assert.Equal(5, ranks.GetCurrentVersionRank());
        // The machine's user name is stripped from the fake users' names, so the assertion does
        // not depend on the machine.
        Assert.Equal(new[] { "user_fake_2_", "user_fake_3_", "You", "user_fake_4_" }, ranks.serverRanks.Select(r => r.name.Replace(Environment.UserName, "")));

        debugActions["Open LDB lose"]();
        PlayerLoop.Run(4f);
        // The lose screen shows the window of three around the user at rank 5.
        Assert.Equal(new[] { "4 user_fake_3_" + Environment.UserName + " 2", "5 You 2 *", "6 user_fake_4_" + Environment.UserName + " 1" }, Rows("LeaderboardLoseScreen"));
        Tap(Modals + "LeaderboardLoseScreen/CloseButton");

        // Purge deletes the user from the server; after a refresh the user is no longer on the
        // board.
        debugActions["LDB purge"]();
        PlayerLoop.Run(1f);
        debugActions["LDB refresh"]();
        TickUntil(() => !ldb.rankRequestInprogress);
        Assert.False(ldb.GetLatestRank(LeaderboardTypes.Types.GLOBAL_WEEKLY).UserIsInLeaderboard());

        debugActions["Open LDB win"]();
        PlayerLoop.Run(4f);
        // With no wins, the win screen shows its no-wins error.
        Assert.True(GameObject.Find(Modals + "LeaderboardWinScreen/Content/LeaderboardRanks/ErrorNoWins").activeSelf);
        Tap(Modals + "LeaderboardWinScreen/CloseButton");
        debugActions["Open LDB Reward"]();
        PlayerLoop.Run(1f);
        Assert.NotNull(GameObject.Find(Modals + "LeaderboardRewardScreen"));
    }

    /// <summary>
    /// Builds ranks for a current week version 7 that resets in resetAt seconds, plus last_version
    /// data for version 6.
    /// </summary>
    static LeaderboardRanksServerData Ranks(string players, int resetAt = 100)
    {
        return new LeaderboardRanksServerData(LeaderboardTypes.Types.GLOBAL_WEEKLY, JSONNode.Parse("{\"data\":{\"players\":[" + players
            + "],\"version_payload\":{\"reset_at\":" + resetAt + ",\"version\":7},\"last_version\":{\"rank\":3,\"points\":0,\"reward\":1,\"version\":6}}}"));
    }

    static string Player(string name, int rank, int points, bool isMe = false, int oldRank = 0)
    {
        return "{\"fbid\":\"1\",\"name\":\"" + name + "\",\"rank\":" + rank + ",\"oldRank\":" + oldRank + ",\"points\":" + points
            + ",\"isMe\":" + (isMe ? "true" : "false") + ",\"country\":44}";
    }

    [Fact]
    public void RanksKeepWholeRowsAndAWindowOfThreeWhereTheRisingUserStartsInTheLastSlot()
    {
        PlayerLoop.Reset();
        // Row B lacks most fields and is dropped, while the whole rows keep their order.
        LeaderboardRanksServerData data = Ranks(string.Join(",", Player("A", 1, 9), "{\"name\":\"B\",\"rank\":2}",
            Player("Me", 3, 6, true, 5), Player("C", 4, 5), Player("D", 5, 4)));

        Assert.Equal(new[] { "A", "Me", "C", "D" }, data.serverRanks.Select(r => r.name));
        // The three-row window around the user is A, Me and C.
        Assert.Equal(new[] { "A", "Me", "C" }, data.modalRanks3.Select(r => r.name));
        LeaderboardRanksRow me = data.modalRanks3[1];
        // Me rose from rank 5, so before the animation Me is in slot 2 (the last) with rank 5 and
        // 5 points, and afterwards in slot 1; C starts in slot 1.
        Assert.Equal(new[] { 2, 1, 4, 5 }, new[] { me.orderInModalBeforeAnim, me.orderInModalAfterAnim, me.visibleRankBeforeAnim, me.visiblePointsBeforeAnim });
        Assert.Equal(1, data.modalRanks3[2].orderInModalBeforeAnim);
        Assert.True(data.UserIsInLeaderboardAndHasRankUpAnimation());
        Assert.False(data.HasLastVersionData());
        PlayerLoop.Tick(30);
        // reset_at of 100 counts down with simulated time: after a 30-second tick, 70 seconds are
        // left.
        Assert.Equal(70, data.GetSecondsUntilReset());

        // A single row has no rank-up animation, even with an older rank of 5.
        Assert.False(Ranks(Player("Me", 1, 6, true, 5)).UserIsInLeaderboardAndHasRankUpAnimation());
        // A negative reset_at and two rows both marked isMe are each rejected with a
        // UnityException.
        Assert.Throws<UnityException>(() => Ranks(Player("Me", 1, 6, true), -1));
        Assert.Throws<UnityException>(() => Ranks(Player("Me", 1, 6, true) + "," + Player("Me", 2, 5, true)));
    }

    [Fact]
    public void AnAvatarGivenToAnotherPlayerWhileThePhotoOfTheFirstIsLoadingKeepsTheSecondsPicture()
    {
        HttpListener photos = new HttpListener();
        string url = "http://127.0.0.1:" + FreePort() + "/";
        photos.Prefixes.Add(url);
        photos.Start();
        // The photo server holds the first request open, so the avatar is still loading Ann's
        // picture when it is reused.
        Task<HttpListenerContext> asked = photos.GetContextAsync();
        Player ann = new Player("Ann") { isLdbPlayer = true };
        ann.SetFacebookId("7");
        ann.SetPhotoPath(url + "ann.png");
        GameObject prefab = Resources.Load<GameObject>("Avatar/Avatar");
        AvatarView avatar = PoolManager.SpawnObject(prefab).GetComponent<AvatarView>();
        avatar.AttachModel(ann);
        Assert.True(asked.Wait(5000));

        avatar.ReleaseObject();
        // The pool hands back the same released instance, which is now given to Bob before Ann's
        // response arrives.
        Assert.Same(avatar, PoolManager.SpawnObject(prefab).GetComponent<AvatarView>());
        avatar.AttachModel(new Player("Bob"));
        asked.Result.Response.Close();
        TickFor(1);
        photos.Stop();
        // After Ann's late response, the avatar still shows PhotoImage and not PhotoRaw, so the
        // stale download does not replace Bob's picture.
        Assert.True(avatar.transform.Find("PhotoMask/PhotoImage").gameObject.activeSelf);
        Assert.False(avatar.transform.Find("PhotoMask/PhotoRaw").gameObject.activeSelf);
    }

    [Fact]
    public void WinsAreCountedUntilARanksRequestCarriesThemAndAFailedOneGivesThemBack()
    {
        Boot();
        ldb.AddOrDeductPointsToIncrement(LeaderboardTypes.Types.GLOBAL_WEEKLY, -3);
        string api = ConfigManager.ConfigUrls.Mhapi_base;
        // Pointing the API base elsewhere makes the ranks request fail, so the win stays counted
        // as pending.
        ConfigManager.ConfigUrls.Mhapi_base = api + "/elsewhere";
        EndTournament(true);
        Assert.Equal(1, PendingWins());

        // With the URL restored, the next request carries the pending win, so the count goes back
        // to 0 and the server reports 1 point.
        ConfigManager.ConfigUrls.Mhapi_base = api;
        EndTournament(false);
        Assert.Equal(0, PendingWins());
        Assert.Equal(1, ldb.GetLatestRank(LeaderboardTypes.Types.GLOBAL_WEEKLY).GetCurrentVersionPoints());
    }

    [Fact]
    public void LastWeeksRewardIsKeptPerWeekVersionAcrossARestart()
    {
        long now = Monday;
        server.now = () => now;
        Boot();
        EndTournament(true);
        // One week on, the win of the previous week earns a reward of 10.
        now += Week;
        EndTournament(true);
        Assert.Equal(10, ldb.GetLastVersionRewardQuantity(LeaderboardTypes.Types.GLOBAL_WEEKLY));

        // With the server stopped and the scene emptied, a reboot gets no ranks, but the reward
        // quantity is still read from prefs.
        server.Stop();
        EmptyTheScene();
        Boot(false);
        TickFor(0.5);
        Assert.Null(ldb.GetLatestRank(LeaderboardTypes.Types.GLOBAL_WEEKLY));
        Assert.Equal(10, ldb.GetLastVersionRewardQuantity(LeaderboardTypes.Types.GLOBAL_WEEKLY));
        ldb.ClearLastVersionReward(LeaderboardTypes.Types.GLOBAL_WEEKLY);

        // Even after the reward is cleared, a fetch a week later reports 10 again, and the stored
        // reward for two versions back reads 0 rather than the -1 default.
        server.Start(port);
        now += Week;
        EndTournament(false);
        TickUntil(() => ldb.GetLatestRank(LeaderboardTypes.Types.GLOBAL_WEEKLY) != null);
        Assert.Equal(10, ldb.GetLastVersionRewardQuantity(LeaderboardTypes.Types.GLOBAL_WEEKLY));
        Assert.Equal(0, (int)MHPlayerPrefs.GetPref(PrefType.INT, "ldb_reward_q_GLOBAL_WEEKLY_" + (ldb.GetLatestRank(LeaderboardTypes.Types.GLOBAL_WEEKLY).GetCurrentVersion() - 2), -1));
    }
}
