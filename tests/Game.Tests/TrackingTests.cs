/*
 * Checks the hits the tracker sends to the Google Analytics component, read back as
 * "category/action/label" strings through Hits, or as single hits through Hit. The first tests
 * boot the whole build with Boot and tap through its screens, comparing exact hit sequences. The
 * later tests use StartTracking to clear every listener and keep only the analytics object. They
 * then reach the tracker's protected label rules through the Rules subclass and publish channel
 * events by hand, building only the managers each test needs.
 */
using System.Collections.Generic;
using System.Linq;
using AlraVex;
using AlraVex.MHSerializationChannel;
using CrossPromo;
using Jalbelio.Currencies;
using Jalbelio.Events;
using Jalbelio.VersusSolitaire;
using MHIAP;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static StartTests;

/// <summary>
/// The game's events reaching Google Analytics (the stand-in's hits) through the tracker, from
/// the start of the default build; then the tracker's rules.
/// </summary>
public class TrackingTests
{
    /// <summary>
    /// The quit modal's ribbon, whose continue and quit buttons the quit test taps.
    /// </summary>
    const string Quit = Modals + "QuitScreen/Content/QuitScreen/RibbonBackground/";

    List<Player> players;

    /// <summary>
    /// Every recorded event hit in order. An empty label leaves a trailing slash, as in
    /// "Magic/Magic in/".
    /// </summary>
    internal static List<string> Hits()
    {
        return Object.FindObjectOfType<GoogleAnalyticsV4>().eventHits.Select(h => h.category + "/" + h.action + "/" + h.label).ToList();
    }

    /// <summary>
    /// The most recent hit with this category and action, used to check its value. Like Last, it
    /// throws when nothing matches.
    /// </summary>
    static GoogleAnalyticsV4.EventHit Hit(string category, string action)
    {
        return Object.FindObjectOfType<GoogleAnalyticsV4>().eventHits.Last(h => h.category == category && h.action == action);
    }

    /// <summary>
    /// Starts the default build, on a returning player's fresh prefs (past the practice game and
    /// the five FTUE games) unless the last start's are kept.
    /// </summary>
    void Boot(bool keepPrefs = false)
    {
        // Only a fresh start writes these prefs; a kept start reuses whatever the previous start
        // stored.
        if (!keepPrefs)
        {
            PlayerLoop.Reset();
            MHPlayerPrefs.SetPref(PrefType.BOOL, "ppKeyPracticeGamePlayed", true);
            MHPlayerPrefs.SetPref(PrefType.INT, "ppKeyStatsPlayedGames", 5);
            StartTests.PastTheTutorial();
        }
        // The flow here is named by its FullName.
        ConfigManager.ConfigMain.Screen_flow = typeof(MHScreenFlow).FullName;
        Host.Boot.Start();
        EventBus.Instance.AddListener<GameChannel.StartGame>(this, e => players = e.players);
    }

    /// <summary>
    /// From the start, through the cross-promotion, nagging and quests screens and the tree, to a
    /// round being played.
    /// </summary>
    void PlayRound()
    {
        Boot();
        Tap(Modals + "XPromoInterstitialScreen/CloseButton");
        Tap(Modals + "NaggingScreen/CloseButton");
        Tap("RootScreenContainer/Container/MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        Tap(Modals + "QuestsScreen/CloseButton");
        Tap(Modals + "TournamentTreeScreen/Content/TournamentTree/playButton");
        Tap(Modals + "GameStartScreen/CloseButton");
    }

    [Fact]
    public void TheFirstOpenIsTrackedOnceWithTheSessionAndTheSplashScreen()
    {
        // On the first open, the first four hits are magic, the session start, the new id's
        // registration and the splash screen. The splash hit carries a positive value, and the
        // stored referrer is one of the two test values.
        Boot();
        Assert.Equal(new[] { "Magic/Magic in/", "Session/Start/No FB Connect", "Ftue/Register/new_uuid", "Session/Splash Screen/Splash Screen" }, Hits().Take(4));
        Assert.True(Hit("Session", "Splash Screen").value > 0);
        Assert.Contains((string)MHPlayerPrefs.GetPref(PrefType.STRING, "referrer", ""), new[] { "test_ref_1", "test_ref_2" });

        // A second start over the same prefs tracks the splash screen again but not the
        // registration, and the first-open pref stays at 1.
        EmptyTheScene();
        Boot(keepPrefs: true);
        Assert.Contains("Session/Splash Screen/Splash Screen", Hits());
        Assert.DoesNotContain("Ftue/Register/new_uuid", Hits());
        Assert.Equal(1, (int)MHPlayerPrefs.GetPref(PrefType.INT, "FIRST_APP_OPEN_PREFS_KEY", 0));
    }

    [Fact]
    public void ATournamentRoundIsTrackedFromItsStartToItsResultAndQuestConditions()
    {
        // From the cross-promotion close on: the quest modal opening and closing, the tournament
        // start from the main menu on wifi, the in-round banner, and the round-1 play.
        PlayRound();
        Assert.Equal(new[] { "XPromo/Close/interstitial_before_nagging", "Quest/Open/Modal", "Quest/Close/Modal", "Tournament start/Main menu/Wifi", "XPromo/Open/banner_in_round", "Game/Play/Round 1" },
            Hits().SkipWhile(h => !h.StartsWith("XPromo/Close")));

        // A four-kings win is tracked, followed by three quest conditions. The last
        // "Quest/Condition" hit, Foundation cards, carries 52 as its value.
        players[0].gameData.board.FillFoundations();
        PlayerLoop.Run(4f);
        Assert.Equal(new[] { "Game/Win 4k/Round 1", "Quest/Condition/150p", "Quest/Condition/154p", "Quest/Condition/Foundation cards" },
            Hits().SkipWhile(h => h != "Game/Win 4k/Round 1"));
        Assert.Equal(52, Hit("Quest", "Condition").value);
    }

    [Fact]
    public void TheQuitScreenItsClosingAndQuittingAreTrackedWithTheRound()
    {
        // After the play hit come the quit modal opening, closing and opening again, the quit, the
        // forfeit result and the foundation-cards condition, all labelled with the round.
        PlayRound();
        Back();
        Tap(Quit + "ContinueButton");
        Back();
        Tap(Quit + "QuitButton");
        Assert.Equal(new[] { "Game/Quit modal open/Round 1", "Game/Quit modal close/Round 1", "Game/Quit modal open/Round 1", "Game/Quit/Round 1", "Game/Forfeit/Round 1", "Quest/Condition/Foundation cards" },
            Hits().SkipWhile(h => h != "Game/Play/Round 1").Skip(1));
    }

    [Fact]
    public void GoingToTheBackgroundIsTrackedOnlyWhileAGameRuns()
    {
        // Pausing before any game records no background hit. During a round, the pause is the last
        // hit, labelled with the round.
        Boot();
        PlayerLoop.SetApplicationPaused(true);
        PlayerLoop.SetApplicationPaused(false);
        Assert.DoesNotContain(Hits(), h => h.Contains("background"));

        PlayRound();
        PlayerLoop.SetApplicationPaused(true);
        Assert.Equal("Game/Send to background/Round 1", Hits().Last());
    }

    [Fact]
    public void TheSoundButtonShownAndPressedIsTracked()
    {
        Boot();
        // The volume toggle is shown by a debug event and tracked as Open. Each tap then records
        // the new state, Off then On.
        string toggle = "RootScreenContainer/MainCanvasContainerOverlayDarken/slot_toggle_volume/VolumeToggleParent/Toggle";

        EventBus.Instance.Publish(new DebugChannel.ShowVolumeButton());
        Tap(toggle);
        Tap(toggle);
        Assert.Equal(new[] { "Settings/Sound/Open", "Settings/Sound/Off", "Settings/Sound/On" }, Hits().Where(h => h.StartsWith("Settings")));
    }

    [Fact]
    public void WithTheSinglePlayerTrackerTheGamesOwnEventsAreTrackedFromTheDealToAFinishedGameAndABackground()
    {
        // Boots the "single_player" build and captures its own tournament manager. The whole run's
        // hits are compared in order, from registration to the background after a new game. Auto
        // end is disabled before the foundations are filled, and eight seconds are run for the win
        // and its bonus hits.
        PlayerLoop.Reset();
        Host.Boot.Start("single_player");
        Jalbelio.SinglePlayer.SinglePlayerTournamentManager tm = null;
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, e => tm = (Jalbelio.SinglePlayer.SinglePlayerTournamentManager)e.instance);
        const string menuBar = "RootScreenContainer/Container/TournamentRoundScreen/Content/GameModalSinglePlayer/menu_bar/MenuBarSinglePlayer/";
        Tap(menuBar + "NewGameMenuButton");
        Tap(menuBar + "NewGameMenu/slot_new_game/NewGameButton");
        Tap(menuBar + "SettingsButton");
        Tap(Modals + "SettingsScreen/CloseButton");
        SolitaireBoardModel board = tm.GetLocalPlayer().gameData.board;
        board.player.managers.autoEndManager.Disable();
        board.FillFoundations();
        PlayerLoop.Run(8f);
        Tap(menuBar + "NewGameMenu/slot_new_game/NewGameButton");
        PlayerLoop.SetApplicationPaused(true);
        Assert.Equal(new[] { "Ftue/Register/new_uuid", "Session/Splash Screen/Splash Screen", "Game/Play/Single player", "Settings/New game/New deal lose", "Game/Play/Single player",
            "Settings/Settings/Open", "Settings/Settings/Close", "Game/Auto-win/Available", "Game/Bonus/New best score", "Game/Bonus/New best time", "Game/Win 4k/Single player",
            "Game/Bonus/No undo", "Game/Bonus/No mistakes", "Game/Bonus/Timer", "Settings/New game/Open win", "Settings/New game/New deal win", "Game/Play/Single player",
            "Game/Send to background/Single player" }, Hits());
    }

    /// <summary>
    /// Shop manager handed to the tracker through the provider request. It reports the default shop
    /// as the valid one and last as the last opened type, which is zero-magic unless set.
    /// </summary>
    class ShopManager : IShopManager
    {
        public ShopType last = ShopType.zeroMagic;
        public ShopType GetValidShopToOpen() { return ShopType.defaultShop; }
        public ShopType GetLastOpenedShopType() { return last; }
    }

    [Fact]
    public void ShopsOpenedAndClosedAndPurchasesAreTrackedByShopAndPayingStatus()
    {
        Boot();
        // Open, failed purchase, successful purchase and close hits are all filed under the
        // zero-magic category. Purchase labels join the payer status with the package's leading
        // amount, "non-payer 500".
        EventBus.Instance.Publish(new StickyChannel.ProviderRequestAsync<IShopManager>(new ShopManager()));
        MagicPackage package = new MagicPackage("500_magic_4.99", PayingStatus.any, OfferType.none, new List<ShopType> { ShopType.zeroMagic });
        EventBus.Instance.Publish(new ShopChannel.ShopModalOpened(ShopType.zeroMagic));
        EventBus.Instance.Publish(new IAPChannel.PurchaseStart(package));
        EventBus.Instance.Publish(new IAPChannel.PurchaseEnd(package, PurchaseResult.failed));
        EventBus.Instance.Publish(new IAPChannel.PurchaseStart(package));
        EventBus.Instance.Publish(new IAPChannel.PurchaseEnd(package, PurchaseResult.success));
        EventBus.Instance.Publish(new ShopChannel.ShopModalFinished(ShopType.zeroMagic, true));
        Assert.Equal(new[] { "0 magic shop/Open/non-payer", "0 magic shop/Purchase fail/non-payer 500", "0 magic shop/Purchase/non-payer 500", "0 magic shop/Close/non-payer" },
            Hits().Where(h => h.StartsWith("0 magic")));
    }

    [Fact]
    public void TheRateUsAnswersAreTracked()
    {
        Boot();
        // Like-us answered yes and rate-us answered no are the last two hits.
        EventBus.Instance.Publish(new NavigationChannelTournament.RateUsTracking(RateHelper.RateModalType.likeUs, true));
        EventBus.Instance.Publish(new NavigationChannelTournament.RateUsTracking(RateHelper.RateModalType.rateUs, false));
        Assert.Equal(new[] { "Ftue/Like us/Yes", "Ftue/Rate us/No" }, Hits().Skip(Hits().Count - 2));
    }

    /// <summary>
    /// The tracker's protected rules, opened up.
    /// </summary>
    class Rules : TrackingManager
    {
        /// <summary>
        /// Each method forwards straight to the matching protected rule.
        /// </summary>
        public string Shop(ShopType shop, CurrencyName currency, bool missOut) { return GetShopCategory(shop, currency, missOut); }
        public string Result(ResultType result) { return GetGameResultAction(result); }
        public string Origin(TournamentStartOrigin origin) { return GetTournamentOriginAction(origin); }
        public string Network(DeviceUtils.NetworkConnectionType network) { return GetNetworkConnectionTypeLabel(network); }
        public string Round(int round) { return GetTournamentTrackingLabel(round); }
    }

    /// <summary>
    /// Resets the loop, drops every listener, adds only the analytics component, and ticks one
    /// frame before any event is published.
    /// </summary>
    static void StartTracking()
    {
        PlayerLoop.Reset();
        EventBus.Instance.ClearAllEventListeners();
        new GameObject("GoogleAnalytics").AddComponent<GoogleAnalyticsFather>();
        PlayerLoop.Tick(PlayerLoop.FrameSeconds);
    }

    [Fact]
    public void ShopCategoriesGoByShopCurrencyAndMissOutAndAnUnknownPairThrows()
    {
        // For magic, sale and upsell share "Sale main", and upsell with miss-out becomes "Sale
        // missout". Coins pair only with the default shop. A zero-magic shop with coins, or any
        // shop with in-game time, throws UnityException.
        StartTracking();
        Rules rules = new Rules();
        Assert.Equal(new[] { "Default shop", "0 magic shop", "Welcome shop", "Narrow loss shop", "Sale main", "Sale main" },
            new[] { ShopType.defaultShop, ShopType.zeroMagic, ShopType.welcomeShop, ShopType.narrowLoss, ShopType.sale, ShopType.upsell }.Select(s => rules.Shop(s, CurrencyName.Magic, false)));
        Assert.Equal("Sale missout", rules.Shop(ShopType.upsell, CurrencyName.Magic, true));
        Assert.Equal("Coins default shop", rules.Shop(ShopType.defaultShop, CurrencyName.Coins, false));
        Assert.Throws<UnityException>(() => rules.Shop(ShopType.zeroMagic, CurrencyName.Coins, false));
        Assert.Throws<UnityException>(() => rules.Shop(ShopType.defaultShop, CurrencyName.InGameTime, false));
    }

    [Fact]
    public void ResultOriginNetworkAndRoundLabels()
    {
        // Result, origin and network labels are checked in order. The Unknown origin gives an
        // empty label.
        StartTracking();
        Rules rules = new Rules();
        Assert.Equal(new[] { "Win 4k", "Win points", "Draw", "Lose points", "Lose 4k", "Forfeit" },
            new[] { ResultType.Won4K, ResultType.Won, ResultType.Draw, ResultType.Lost, ResultType.Lost4K, ResultType.Forfeit }.Select(rules.Result));
        Assert.Equal(new[] { "", "Main menu", "Tournament won", "Tournament lost", "Cooldown", "Practice", "Tournament without cooldown", "Quests modal" },
            new[] { TournamentStartOrigin.Unknown, TournamentStartOrigin.MainMenu, TournamentStartOrigin.TournamentWin, TournamentStartOrigin.TournamentCooldownAfterLoss,
                TournamentStartOrigin.TournamentCooldown, TournamentStartOrigin.AfterPractice, TournamentStartOrigin.TournamentWithoutCooldown, TournamentStartOrigin.GPGQuest }.Select(rules.Origin));
        Assert.Equal(new[] { "No internet", "Mobile internet", "Wifi" },
            new[] { DeviceUtils.NetworkConnectionType.no_internet, DeviceUtils.NetworkConnectionType.mobile_internet, DeviceUtils.NetworkConnectionType.wifi }.Select(rules.Network));
        // With no tournament manager yet, the round label throws. Once a manager exists but no
        // tournament has started, it reads "Practice" for any round. After StartTournament it
        // reads "Round n", and round 0 still reads "Round 1".
        Assert.Throws<UnityException>(() => rules.Round(2));

        new UserManager();
        TournamentManager tournaments = new TournamentManager();
        Assert.Equal("Practice", rules.Round(2));
        tournaments.StartTournament();
        Assert.Equal("Round 2", rules.Round(2));
        Assert.Equal("Round 1", rules.Round(0));
    }

    [Fact]
    public void ATournamentStartsIsTrackedFromItsOriginAndACooldownAfterALossStaysALoss()
    {
        // An origin change only sets the label of the next TournamentStarted, and the first start,
        // with no origin, is not tracked. After TournamentCooldownAfterLoss, a later plain
        // Cooldown keeps "Tournament lost". After MainMenu, Cooldown replaces it.
        StartTracking();
        new Rules();
        EventBus.Instance.Publish(new TournamentChannel.TournamentStarted());
        EventBus.Instance.Publish(new TournamentChannel.TournamentOriginChanged(TournamentStartOrigin.TournamentCooldownAfterLoss));
        EventBus.Instance.Publish(new TournamentChannel.TournamentOriginChanged(TournamentStartOrigin.TournamentCooldown));
        EventBus.Instance.Publish(new TournamentChannel.TournamentStarted());
        EventBus.Instance.Publish(new TournamentChannel.TournamentOriginChanged(TournamentStartOrigin.MainMenu));
        EventBus.Instance.Publish(new TournamentChannel.TournamentOriginChanged(TournamentStartOrigin.TournamentCooldown));
        EventBus.Instance.Publish(new TournamentChannel.TournamentStarted());
        Assert.Equal(new[] { "Tournament start/Tournament lost/Wifi", "Tournament start/Cooldown/Wifi" }, Hits());
    }

    /// <summary>
    /// A two-player result with a real board for the user. userCards is the user's cards sent, so
    /// 52 with a lead gives a four-kings win.
    /// </summary>
    static EndGameResult Result(int userScore, int opponentScore, int userCards = 0)
    {
        Player user = new Player { isLocalPlayer = true };
        user.gameData.board = new SolitaireBoardModel(1, user);
        user.gameData.SetPlayerScore(userScore);
        user.gameData.CardsSent = userCards;
        Player opponent = new Player();
        opponent.gameData.SetPlayerScore(opponentScore);
        return new EndGameResult(new List<Player> { user, opponent });
    }

    /// <summary>
    /// Publishes a round start and then its end with the tournament, result and round number, the
    /// way a played round reaches the tracker.
    /// </summary>
    static void PlayRound(ITournament tournament, int round, EndGameResult result)
    {
        EventBus.Instance.Publish(new NavigationChannelTournament.TournamentRoundStart());
        EventBus.Instance.Publish(new NavigationChannelTournament.TournamentRoundEnd(tournament, result, round));
    }

    [Fact]
    public void RoundEndsTrackANarrowLossAWinAfterADrawAndFourKingsInEveryRoundOfAFinishedTournament()
    {
        // A 60 to 63 loss tracks a 3-point narrow loss before the lose-points result. A draw
        // followed by a win counts the "Draw win" quest condition.
        StartTracking();
        new Rules();
        new UserManager();
        TournamentManager tournaments = new TournamentManager();
        tournaments.StartTournament();
        EventBus.Instance.Publish(new TournamentChannel.TournamentStarted());
        PlayRound(tournaments.GetCurrentTournamentModel(), 1, Result(60, 63));
        Assert.Equal(new[] { "Game/Narrow loss/3 points", "Game/Lose points/Round 1" }, Hits().Where(h => h.StartsWith("Game")));
        PlayRound(tournaments.GetCurrentTournamentModel(), 1, Result(60, 60));
        PlayRound(tournaments.GetCurrentTournamentModel(), 1, Result(80, 60));
        Assert.Contains("Quest/Condition/Draw win", Hits());

        // Three four-kings wins on a tournament fed the same results. The final round adds the
        // round-3 conditions and, exactly once, "4k all rounds".
        Tournament finished = new Tournament(TournamentType.TOURNAMENT, new Player(), new List<Player> { new Player(), new Player(), new Player() });
        EventBus.Instance.Publish(new TournamentChannel.TournamentStarted());
        for (int round = 1; round <= 3; round++)
        {
            EndGameResult fourKings = Result(154, 60, 52);
            finished.SetRoundResult(fourKings);
            PlayRound(finished, round, fourKings);
        }
        Assert.Equal(new[] { "Game/Win 4k/Round 3", "Quest/Condition/150p", "Quest/Condition/154p", "Quest/Condition/150p r3", "Quest/Condition/154p r3",
            "Quest/Condition/Foundation cards", "Quest/Condition/4k all rounds" }, Hits().Skip(Hits().LastIndexOf("Game/Win 4k/Round 3")));
        Assert.Equal(1, Hits().Count(h => h.EndsWith("4k all rounds")));
    }

    [Fact]
    public void CrossPromotionEventsAreTrackedWithTheirExtrasAndASaleAsItsShop()
    {
        // A click in the start-app interstitial is tracked by its pressed text and zone. Its
        // extras name the source and target apps, banner, version and zone, in that order.
        StartTracking();
        Rules rules = new Rules();
        Dictionary<TrackingManager.Extras, string> extras = null;
        EventBus.Instance.AddListener<Jalbelio.Events.TrackingChannel.LogEvent>(this, e => extras = (Dictionary<TrackingManager.Extras, string>)e.extras);
        EventBus.Instance.Publish(new StickyChannel.ProviderRequestAsync<IShopManager>(new ShopManager { last = ShopType.sale }));
        new UserManager();
        XPromoChannel.LogEvent click = new XPromoChannel.LogEvent
        {
            eventType = CrossPromo.EventType.CLICK, target = "com.other", placementZone = MHxPromo.PlacementZone.INTERSTITIAL_START_APP,
            banner = "b1", version = "v2", zone = "z3", zoneTextPressed = ZoneTextPressed.FIRST_TEXT
        };
        EventBus.Instance.Publish(click);
        Assert.Equal("XPromo/first_text/interstitial_start_app", Hits().Last());
        Assert.Equal("s_app=com.jalbelio.solitaire t_app=com.other bn=b1 bv=v2 zo=z3", string.Join(" ", extras.Select(x => x.Key.Name + "=" + x.Value)));

        // With the last shop set to sale, sale views and closes are filed under the sale
        // categories with the payer status. A miss-out view is "Sale missout", and a failure adds
        // no hit.
        EventBus.Instance.Publish(new XPromoChannel.LogEvent { eventType = CrossPromo.EventType.VIEW, isSale = true, isMissOut = true });
        EventBus.Instance.Publish(new XPromoChannel.LogEvent { eventType = CrossPromo.EventType.CLOSE, isSale = true });
        EventBus.Instance.Publish(new XPromoChannel.LogEvent { eventType = CrossPromo.EventType.FAIL });
        Assert.Equal(new[] { "Sale missout/Open/non-payer", "Sale main/Close/non-payer" }, Hits().Skip(1));
    }

    [Fact]
    public void AVersusMatchIsTrackedOnTheUsersBoardWithTheVersusLabel()
    {
        // With the versus tracker, the game start, an undo on the user's board and an application
        // pause are all labelled "Versus".
        StartTracking();
        new TrackingManagerVersus();
        Player user = new Player { isLocalPlayer = true };
        user.gameData.board = new SolitaireBoardModel(1, user);
        EventBus.Instance.Publish(new GameVersusChannel.StartGame(user, new Player()));
        user.gameData.board.myBus.Publish(new BoardChannel.UndoActionEventValid());
        EventBus.Instance.Publish(new ApplicationChannel.ApplicationPaused());
        Assert.Equal(new[] { "Game/Play/Versus", "Game/Undo/Versus", "Game/Send to background/Versus" }, Hits());
    }
}
