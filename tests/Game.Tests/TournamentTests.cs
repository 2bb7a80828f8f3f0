/*
 * Drives the tournament against the computer from end to end. Start boots the host with a screen
 * flow, by default the nested TournamentFlow, and subscribes listeners that capture the tournament
 * manager and the match's players and write what the event bus reports into the shared heard list.
 * The tests then tap through scene paths built from the StartTests prefixes and run the player
 * loop for simulated seconds. The last tests build Tournament and EndGameResult objects directly,
 * without booting, to check the round and result rules. Start must run before anything reads tm,
 * and players is set only once a game-start modal is closed.
 */
using System.Collections.Generic;
using System.Linq;
using AlraVex;
using AlraVex.MHSerializationChannel;
using DG.Tweening;
using Jalbelio.Base;
using Jalbelio.Currencies;
using Jalbelio.Events;
using Jalbelio.Navigation;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using N = AlraVex.MHNavigationChannel;
using static StartTests;

/// <summary>
/// The tournament against the computer, started as the host starts it, on the tournament part of
/// MHScreenFlow: its flows and nodes for these screens, without the modals around them (the start
/// tests boot the whole flow).
/// </summary>
public class TournamentTests
{
    /// <summary>
    /// Screen flow that Start names by its assembly-qualified type. Setup publishes one node
    /// registration per screen type name. GetScreens lists the screens each meta screen contains,
    /// keyed by the same bare type names.
    /// </summary>
    public class TournamentFlow : IScreenFlow
    {
        public void Setup(Manager nav, IEventBus bus)
        {
            // Every meta screen is registered with a null node. Each of them, apart from
            // TournamentMetaScreen, which gets a node below, is a key in GetScreens, where its
            // contents are listed.
            Register(bus, null, typeof(N.ApplicationStartMetaScreen), typeof(N.TournamentBeforeMetaScreen), typeof(N.MainMenuMetaScreen), typeof(N.TournamentWinMetaScreen),
                typeof(N.AfterWinTournamentMetaScreen), typeof(N.AfterLoseTournamentMetaScreen), typeof(N.GameStartMetaScreen), typeof(N.GameEndMetaScreen));
            Register(bus, new ApplicationRootNode(), typeof(N.ApplicationRoot));
            Register(bus, new SplashScreenLoaderNode(), typeof(N.SplashScreenLoaderScreen));
            Register(bus, new MainMenuNode(), typeof(N.MainMenuScreen));
            Register(bus, new TournamentMetaScreenNode(), typeof(N.TournamentMetaScreen));
            // The tournament round screen is served by the general GameNode.
            Register(bus, new GameNode(), typeof(N.TournamentRoundScreen));
            Register(bus, new TournamentTreeNode(), typeof(N.TournamentTreeScreen));
            // The same node type, given true, serves the end-of-tournament tree transition, which
            // the three-round test expects to read "Tournament won!".
            Register(bus, new TournamentTreeNode(true), typeof(N.TournamentTreeEndTransitionScreen));
            Register(bus, new TournamentWinTransitionNode(), typeof(N.TournamentWinTransitionScreen));
            Register(bus, new GameStartNode(), typeof(N.GameStartScreen));
            Register(bus, new GameResultsNode(), typeof(N.GameResultsScreen));
            Register(bus, new PracticeGameNode(), typeof(N.PracticeGameScreen));
            Register(bus, new AfterPracticeNode(), typeof(N.AfterPracticeScreen));
            Register(bus, new FourKingsAnimationNode(), typeof(N.FourKingsAnimationScreen));
            Register(bus, new TournamentCooldownNode(), typeof(N.TournamentCooldownScreen));
            Register(bus, new QuitScreenNode(), typeof(N.QuitScreen));
            Register(bus, new QuitMenuNode(), typeof(N.QuitMenuScreen));
        }

        /// <summary>
        /// Each screen is keyed by its bare Type.Name, the same strings GetScreens uses as keys.
        /// Passing several screens in one call shares the one node instance among them, here null
        /// for all the meta screens.
        /// </summary>
        static void Register(IEventBus bus, Node node, params System.Type[] screens)
        {
            foreach (System.Type screen in screens)
            {
                bus.Publish(new StickyChannel.RegisterNode(screen.Name, node));
            }
        }

        /// <summary>
        /// Maps each meta screen's type name to the screens it opens. Screens built as Modal are
        /// reached in the tests under the Modals prefix and Screen-type ones under Screens,
        /// matching the path constants below. Screens built with no argument here are themselves
        /// meta screens with their own entry.
        /// </summary>
        public Dictionary<string, MHScreen[]> GetScreens()
        {
            Manager.ScreenType modal = Manager.ScreenType.Modal;
            return new Dictionary<string, MHScreen[]>
            {
                { "ApplicationStartMetaScreen", new MHScreen[] { new N.SplashScreenLoaderScreen(), new N.TournamentBeforeMetaScreen(), new N.TournamentMetaScreen() } },
                { "TournamentBeforeMetaScreen", new MHScreen[] { new N.MainMenuMetaScreen(), new N.PracticeGameScreen(Manager.ScreenType.Screen) } },
                { "MainMenuMetaScreen", new MHScreen[] { new N.MainMenuScreen(Manager.ScreenType.Screen) } },
                { "TournamentMetaScreen", new MHScreen[] { new N.TournamentTreeScreen(modal), new N.TournamentRoundScreen(Manager.ScreenType.Screen) } },
                { "TournamentWinMetaScreen", new MHScreen[] { new N.TournamentTreeEndTransitionScreen(modal), new N.TournamentWinTransitionScreen(modal) } },
                { "AfterWinTournamentMetaScreen", new MHScreen[] { new N.TournamentMetaScreen() } },
                { "AfterLoseTournamentMetaScreen", new MHScreen[] { new N.TournamentMetaScreen() } },
                { "GameStartMetaScreen", new MHScreen[] { new N.GameStartScreen(modal) } },
                { "GameEndMetaScreen", new MHScreen[] { new N.FourKingsAnimationScreen(modal), new N.GameResultsScreen(modal), new N.AfterPracticeScreen(modal) } }
            };
        }
    }

    /// <summary>
    /// Scene paths to the tree, the round's Klondike game modal, the results modal and the quit
    /// modal's ribbon. The tests append child names to them.
    /// </summary>
    const string Tree = Modals + "TournamentTreeScreen/Content/TournamentTree/";
    const string Round = Screens + "TournamentRoundScreen/Content/GameModalKlondike/";
    const string Results = Modals + "GameResultsScreen/Content/GameResults/";
    const string Quit = Modals + "QuitScreen/Content/QuitScreen/RibbonBackground/";

    /// <summary>
    /// Set by the listener Start adds for the tournament-manager provider request.
    /// </summary>
    TournamentManager tm;
    /// <summary>
    /// The match's players as the last StartGame carried them, with the user first and the opponent
    /// second. It stays null after the play tap until the game-start modal is closed, which the
    /// first test asserts.
    /// </summary>
    List<Player> players;
    /// <summary>
    /// Events in order of arrival: auto-opened screen type names, game result names, cooldown start
    /// and finish, "ended, won" with the user's outcome, and "origin X" for each origin change.
    /// Tests search it or take the last matching entry.
    /// </summary>
    readonly List<string> heard = new List<string>();

    /// <summary>
    /// Boots the host with the given flow. Unless keepPrefs is set, the player loop is reset first,
    /// which wipes the previous run. keepPrefs is used to restart over the same stored prefs after
    /// EmptyTheScene. newPlayer leaves the practice game unplayed and skips PastTheTutorial, so the
    /// practice game comes first.
    /// </summary>
    void Start(bool newPlayer = false, bool keepPrefs = false, System.Type flow = null)
    {
        if (!keepPrefs)
        {
            PlayerLoop.Reset();
        }
        // This pref is written on every start, even when prefs are kept, so a kept start still
        // follows the newPlayer argument.
        MHPlayerPrefs.SetPref(PrefType.BOOL, "ppKeyPracticeGamePlayed", !newPlayer);
        if (!newPlayer)
            StartTests.PastTheTutorial();
        // The flow is named in config by its assembly-qualified type name, so it is set before the
        // host boots.
        ConfigManager.ConfigMain.Screen_flow = (flow ?? typeof(TournamentFlow)).AssemblyQualifiedName;
        Host.Boot.Start();
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, e => tm = (TournamentManager)e.instance);
        EventBus.Instance.AddListener<NavigationChannel.AutoOpen>(this, e => heard.Add(e.screen.GetType().Name));
        EventBus.Instance.AddListener<GameChannel.StartGame>(this, e => players = e.players);
        EventBus.Instance.AddListener<GameChannel.TheGameHasFinished>(this, e => heard.Add(e.gameResult.GetResult().ToString()));
        EventBus.Instance.AddListener<TournamentChannel.CooldownStarted>(this, e => heard.Add("cooldown started"));
        EventBus.Instance.AddListener<TournamentChannel.CooldownFinished>(this, e => heard.Add("cooldown finished"));
        EventBus.Instance.AddListener<TournamentChannel.TournamentEnded>(this, e => heard.Add("ended, won " + e.userWon));
        EventBus.Instance.AddListener<TournamentChannel.TournamentOriginChanged>(this, e => heard.Add("origin " + e.origin));
    }

    internal static string Layout(SolitaireBoardModel board)
    {
        // Turns a board into a comparable string. Each tableau pile comes first, then the draw and
        // discard piles, with piles joined by "|". Within a pile, each card's string form is
        // joined by ",", with "+" after face-up cards. Foundations are left out. Two identically
        // dealt boards give equal strings, and any move or flip changes the string, which is how
        // the tests tell a played board from an untouched one.
        return string.Join("|", board.pilesTableau.Concat(new[] { board.pileDraw, board.pileDiscard }).Select(p => string.Join(",", p.cards.Select(c => c + (c.IsFaceUp() ? "+" : "")))));
    }

    /// <summary>
    /// From the tree, the play button deals the round and opens the game-start modal. Closing that
    /// modal starts the game, which is when players gets set.
    /// </summary>
    void PlayRound()
    {
        Tap(Tree + "playButton");
        Tap(Modals + "GameStartScreen/CloseButton");
    }

    /// <summary>
    /// Fills the user's foundations and then runs four simulated seconds, so the finished board
    /// ends the game and shows the results. The tests read this as a four-kings win.
    /// </summary>
    void Win()
    {
        players[0].gameData.board.FillFoundations();
        PlayerLoop.Run(4f);
    }

    /// <summary>
    /// Gives the opponent 50 points against the user's untouched score and marks the user stuck.
    /// Two simulated seconds later the round has ended as "You lost". This relies on the user still
    /// being below 50.
    /// </summary>
    void Lose()
    {
        players[1].gameData.SetPlayerScore(50);
        players[0].gameData.SetStuck(true);
        PlayerLoop.Run(2f);
    }

    [Fact]
    public void FromTheMainMenuATournamentStartsWithItsTreeAndBothBoardsDealtAlike()
    {
        // The main menu's play button opens the tree at round 1 with the opponent's first name and
        // records the MainMenu origin.
        Start();
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        Player opponent = tm.GetRoundModel().GetOpponent();
        Assert.Equal("Round 1", Text(Tree + "roundText"));
        Assert.Equal(opponent.GetFirstName(), Text(Tree + "opponentPanel/playerName/playerName"));
        Assert.Contains("origin MainMenu", heard);

        // Tapping play deals both boards but does not start the game. The boards are separate
        // objects with identical layouts, and the draw pile holds the 24 cards a Klondike deal
        // leaves over. StartGame has not yet been heard.
        Tap(Tree + "playButton");
        SolitaireBoardModel userBoard = tm.GetLocalPlayer().gameData.board;
        SolitaireBoardModel opponentBoard = opponent.gameData.board;
        Assert.NotSame(userBoard, opponentBoard);
        Assert.Equal(24, userBoard.pileDraw.GetCardsCount());
        Assert.Equal(Layout(userBoard), Layout(opponentBoard));
        Assert.Null(players);

        // Closing the game-start modal publishes StartGame, with the user first and the round's
        // opponent second.
        Tap(Modals + "GameStartScreen/CloseButton");
        Assert.Equal(new[] { tm.GetLocalPlayer(), opponent }, players);
    }

    [Fact]
    public void TheComputerOpponentPlaysItsBoardByItselfAtTheUsersLevelWithTheRoundsModifier()
    {
        Start();
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        PlayRound();
        string userLayout = Layout(players[0].gameData.board);
        string opponentLayout = Layout(players[1].gameData.board);
        // The opponent plays at the user's level minus 3, the round-1 modifier of -3 that the
        // three-round test also checks.
        Assert.Equal(players[0].GetLevel(false) - 3, players[1].GetLevel(false));

        // After 30 simulated seconds the untouched user board is unchanged, while the computer has
        // moved on its own board.
        PlayerLoop.Run(30f);
        Assert.Equal(userLayout, Layout(players[0].gameData.board));
        Assert.NotEqual(opponentLayout, Layout(players[1].gameData.board));
    }

    [Fact]
    public void AStuckOpponentStartsTheEndTimerAndTheMatchEndsWhenItRunsOutWithTheResultShown()
    {
        Start();
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        PlayRound();
        // Forcing the auto controller to stop leaves the opponent stuck. The end timer then shows
        // roughly three minutes, parsed as m:ss; the 172 to 180 second range allows for the eight
        // seconds already run.
        players[1].managers.playerAutoController.shouldForceStop = true;
        PlayerLoop.Run(8f);
        Assert.True(players[1].gameData.IsStuck());
        Assert.InRange(System.TimeSpan.ParseExact(Text(Round + "EndGameTimer/endGameTimerText"), @"m\:ss", null).TotalSeconds, 172, 180);
        Assert.DoesNotContain("Won", heard);

        // With the user ahead 5 to 3, a narrow-loss timer of 0 published on the user's board ends
        // the match within three seconds as a points win. The results modal shows both scores.
        players[0].gameData.SetPlayerScore(5);
        players[1].gameData.SetPlayerScore(3);
        players[0].gameData.board.myBus.Publish(new BoardChannel.StartNarrowLossTimer(0));
        PlayerLoop.Run(3f);
        Assert.Contains("Won", heard);
        Assert.Equal("You won!", Text(Results + "resultText"));
        Assert.Equal("5", Text(Results + "userScore"));
        Assert.Equal("3", Text(Results + "opponentScore"));
    }

    [Fact]
    public void EachWinGoesOnToTheNextRoundWithItsModifierAndWinningTheFinaleShowsTheWinScreens()
    {
        Start();
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        // Expected level modifiers for rounds 1 to 3. Each round is won with four kings and
        // continued from the results modal, and the tree's round text moves on each time.
        int[] modifiers = { -3, 3, 12 };
        for (int round = 1; round <= 3; round++)
        {
            Assert.Equal("Round " + round, Text(Tree + "roundText"));
            PlayRound();
            Assert.Equal(modifiers[round - 1], players[0].gameData.GetLevelTemporaryModifier());
            Win();
            Assert.Equal("You won with all four kings!", Text(Results + "resultText"));
            Tap(Results + "continueButton");
        }
        // After the third win the modifier is back to 0, the tournament has ended as a win, and
        // the tree's end transition reads "Tournament won!".
        Assert.Equal(0, players[0].gameData.GetLevelTemporaryModifier());
        Assert.Contains("ended, won True", heard);
        Assert.Equal("Tournament won!", Text(Modals + "TournamentTreeEndTransitionScreen/Content/TournamentTree/roundText"));

        // Six seconds later the win transition has auto-opened, and a new tournament stands at
        // round 1 with TournamentWin as its latest origin.
        PlayerLoop.Run(6f);
        Assert.Contains("TournamentWinTransitionScreen", heard);
        Assert.Equal("Round 1", Text(Tree + "roundText"));
        Assert.Equal(1, tm.GetCurrentTournamentModel().GetRoundNumber());
        Assert.Equal("origin TournamentWin", heard.Last(h => h.StartsWith("origin")));
    }

    [Fact]
    public void ALossStartsTheCooldownShownInsteadOfARoundUntilATournamentWithoutCooldownIsSpent()
    {
        // A loss ends the tournament and starts the cooldown. Continuing from the results shows
        // the cooldown screen at 14:58 in place of the tree.
        Start();
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        PlayRound();
        Lose();
        Assert.Equal("You lost", Text(Results + "resultText"));
        Assert.Contains("ended, won False", heard);
        Assert.Contains("cooldown started", heard);

        Tap(Results + "continueButton");
        string cooldown = Screens + "TournamentCooldownScreen/Content/TournamentCooldown/";
        Assert.Equal("14:58", Text(cooldown + "timeText"));
        Assert.Null(GameObject.Find(Modals + "TournamentTreeScreen"));

        // The balance counts tournaments that skip the cooldown. With 0, play-now leaves the
        // cooldown screen where it is.
        Text balance = Find(cooldown + "TournamentsWNCDBalance/Amount").GetComponent<Text>();
        Tap(cooldown + "playNowButton");
        Assert.NotNull(GameObject.Find(cooldown));
        Assert.Equal("0", balance.text);

        // Two are added through a debug currency update and show once the loop runs. Play-now then
        // spends one, clears the cooldown and opens round 1 with the TournamentWithoutCooldown
        // origin.
        EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>(2, CurrencyUpdateSource.Debug));
        PlayerLoop.Run(2f);
        Assert.Equal("2", balance.text);
        Tap(cooldown + "playNowButton");
        Assert.Equal("1", balance.text);
        Assert.Equal(0, tm.GetCooldownSecondsRemained());
        // The callback reports the quantity after the update. Taking 2 from the 1 left reads 0,
        // not -1, so the count does not go below zero.
        int left = -1;
        EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>(-2, CurrencyUpdateSource.Debug, q => left = q));
        Assert.Equal(0, left);
        Assert.Equal("origin TournamentWithoutCooldown", heard.Last(h => h.StartsWith("origin")));
        Assert.Equal("Round 1", Text(Tree + "roundText"));
    }

    [Fact]
    public void TheCooldownLastsItsSettingFromItsStartTime()
    {
        Start();
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        PlayRound();
        Lose();
        // Right after the loss the cooldown holds its full 900 seconds, less at most the second
        // already run.
        Assert.InRange(tm.GetCooldownSecondsRemained(), 899, 900);

        // Moving the start time 850 seconds back leaves about 50 seconds, and nothing is finished
        // yet. Moving it 900 back leaves 0 at once, without running the loop. CooldownFinished is
        // then followed by an origin change to TournamentCooldown, and these are the last two
        // entries in heard.
        int now = DateTimeUtil.GetUnixTimestamp();
        EventBus.Instance.Publish(new TournamentChannel.SetCooldownStartTime(now - 850));
        PlayerLoop.Run(1.5f);
        Assert.InRange(tm.GetCooldownSecondsRemained(), 49, 50);
        Assert.DoesNotContain("cooldown finished", heard);

        EventBus.Instance.Publish(new TournamentChannel.SetCooldownStartTime(now - 900));
        Assert.Equal(0, tm.GetCooldownSecondsRemained());
        Assert.Equal(new[] { "cooldown finished", "origin TournamentCooldown" }, heard.Skip(heard.IndexOf("cooldown finished")));
    }

    [Fact]
    public void TheMagicButtonSendsAFaceDownCardOnForOneMagicAndWithNoneLeftOpensTheShop()
    {
        // Runs with the full MHScreenFlow, so the cross-promotion, nagging and quests modals are
        // closed on the way to the round.
        Start(flow: typeof(MHScreenFlow));
        Tap(Modals + "XPromoInterstitialScreen/CloseButton");
        Tap(Modals + "NaggingScreen/CloseButton");
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        Tap(Modals + "QuestsScreen/CloseButton");
        PlayRound();
        SolitaireBoardModel board = players[0].gameData.board;
        SolitaireBoardKlondikeVM view = GameObject.Find(Round + "user_board/SolitaireBoard").GetComponent<SolitaireBoardKlondikeVM>();
        string magic = Round + "user_board/SolitaireBoard/slot_magic/ButtonMagicUse";
        // The magic manager's next card is face down, and the button shows 5 magic.
        Card card = players[0].managers.magicManager.GetNextCardForMagic();
        Assert.True(card.IsFaceDown());
        Assert.Equal("5", GameObject.Find(magic).GetComponentInChildren<Text>().text);

        // One tap spends one magic. The card turns face up and lands on its suit's foundation or
        // on the discard pile, and its view is reparented under that pile's container.
        Tap(magic);
        PlayerLoop.Run(2f);
        CardPileModel to = board.cardModelToPileModel[card];
        Assert.True(card.IsFaceUp());
        Assert.Contains(to, new[] { board.pileFoundations[card.Suit], board.pileDiscard });
        Assert.Same(view.pileModelToViewModel[to].container, view.cardModelToViewModel[card].transform.parent);
        Assert.Equal("4", GameObject.Find(magic).GetComponentInChildren<Text>().text);

        // Taking the remaining 4 leaves 0. A tap then moves nothing, so the layout is unchanged,
        // and it opens the magic shop instead.
        EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>(-4, CurrencyUpdateSource.Debug));
        string layout = Layout(board);
        Tap(magic);
        Assert.Equal(layout, Layout(board));
        Assert.NotNull(GameObject.Find(Modals + "MagicShopScreen"));
        Assert.Equal("0", GameObject.Find(magic).GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void AGameStoppedDuringTheMagicStarsFlightPutsTheStarBackUnderTheButton()
    {
        Start();
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        PlayRound();
        GameObject magic = GameObject.Find(Round + "user_board/SolitaireBoard/slot_magic/ButtonMagicUse");

        // Stopping the game 0.2 seconds into the star's flight puts the moving star back under the
        // button's own transform.
        Pointer.Tap(magic);
        PlayerLoop.Run(0.2f);
        EventBus.Instance.Publish(new GameChannel.BeforeStopGame());
        Assert.Same(magic.transform, magic.GetComponent<MagicButton>().movingStar.transform.parent);
    }

    [Fact]
    public void QuittingARoundForfeitsItAndContinuingGoesBackToTheGame()
    {
        Start();
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        // Back on the tree opens the quit menu, and continuing simply closes it. During a round,
        // Back opens the quit screen instead, and continuing returns to the round, which stays
        // shown.
        Back();
        Assert.Equal("Leave the tournament?", Text(Modals + "QuitMenuScreen/Content/QuitScreen/RibbonBackground/TournamentText"));
        Tap(Modals + "QuitMenuScreen/Content/QuitScreen/RibbonBackground/ContinueButton");
        Assert.Null(GameObject.Find(Modals + "QuitMenuScreen"));
        PlayRound();
        Back();
        Assert.Equal("Leave the tournament?", Text(Quit + "TournamentText"));
        Tap(Quit + "ContinueButton");
        Assert.Null(GameObject.Find(Modals + "QuitScreen"));
        Assert.NotNull(GameObject.Find(Round));

        // Quitting a round forfeits it. The Forfeit result is heard, a cooldown starts, and the
        // main menu replaces the round.
        Back();
        Tap(Quit + "QuitButton");
        Assert.Contains("Forfeit", heard);
        Assert.True(tm.GetCooldownSecondsRemained() > 0);
        Assert.Null(GameObject.Find(Round));
        Assert.NotNull(GameObject.Find(Screens + "MainMenuScreen"));
    }

    [Fact]
    public void GoingToTheBackgroundDuringARoundPausesItAndCountsAsACooldownUntilTheGameComesBack()
    {
        Start();
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        PlayRound();
        EventBus.Instance.AddListener<GameChannel.PauseGame>(this, e => heard.Add("paused"));
        EventBus.Instance.AddListener<GameChannel.ResumeGame>(this, e => heard.Add("resumed"));
        // Pausing the application mid-round pauses the game and puts the full cooldown in place.
        // Resuming resumes the game and clears the cooldown to 0, and CooldownStarted is never
        // published.
        PlayerLoop.SetApplicationPaused(true);
        Assert.Contains("paused", heard);
        Assert.InRange(tm.GetCooldownSecondsRemained(), 899, 900);

        PlayerLoop.SetApplicationPaused(false);
        Assert.Contains("resumed", heard);
        Assert.Equal(0, tm.GetCooldownSecondsRemained());
        Assert.DoesNotContain("cooldown started", heard);
    }

    [Fact]
    public void ANewPlayerPlaysThePracticeGameThenTheAfterPracticeScreenLeadsToTheTournament()
    {
        // A new player boots straight into the practice game. There is no tournament model yet,
        // and the game is not a tournament round.
        Start(newPlayer: true);
        Assert.Equal(TournamentType.PRACTICE, tm.GetPracticeGameModel().GetTournamentType());
        Assert.Null(tm.GetCurrentTournamentModel());
        Tap(Modals + "GameStartScreen/CloseButton");
        Assert.False(tm.IsInTournamentRound());
        // Winning the practice game shows the four-kings animation. Continuing ends on the
        // after-practice screen, the last thing heard.
        Win();
        Assert.Contains("FourKingsAnimationScreen", heard);
        Tap(Results + "continueButton");
        Assert.Equal("AfterPracticeScreen", heard.Last());

        // Closing the after-practice screen starts a tournament with the AfterPractice origin,
        // tracked with the Practice and Wifi labels, and opens round 1. The practice then counts
        // as played.
        Tap(Modals + "AfterPracticeScreen/CloseButton");
        Assert.Contains("origin AfterPractice", heard);
        Assert.Contains("Tournament start/Practice/Wifi", TrackingTests.Hits());
        Assert.Equal("Round 1", Text(Tree + "roundText"));
        Assert.True(tm.IsInTournamentRound());
        Assert.True(tm.WasPracticePlayed());
    }

    [Fact]
    public void TheUserTrailingSetsOffTheBeingBehindAlarmAndThePlayersShowOnTheRoundWithTheirScores()
    {
        Start();
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        // The tree's online-users number lies within the min and max users read from
        // OnlineUsersLorroVel.
        OnlineUsersLorroVel online = MHModel.GetLorroVel<OnlineUsersLorroVel>();
        Assert.InRange(int.Parse(Text(Tree + "OnlineUsers")), online.min_users.AsInt, online.max_users.AsInt);
        PlayRound();
        List<bool> alarms = new List<bool>();
        EventBus.Instance.AddListener<BoardChannel.AnimateBeingBehind>(this, e => alarms.Add(e.shouldAnimate));
        Assert.Equal("You", Text(Round + "UserPanel/playerName/playerName"));
        Assert.Equal(players[1].GetFirstName(), Text(Round + "OpponentPanel/playerName/playerName"));
        Assert.NotNull(GameObject.Find(Round + "OpponentPanel/Avatar " + players[1].GetFirstName()));
        // Sending an ace home on each board changes the user's shown score. Both panels then match
        // the players' scores, and the opponent's panel no longer reads 0.
        string shown = Text(Round + "UserPanel/UserScore");
        Assert.Equal(players[0].gameData.GetPlayerScore().ToString(), shown);
        VersusTests.SendAceHome(players[0]);
        VersusTests.SendAceHome(players[1]);
        Assert.NotEqual(shown, Text(Round + "UserPanel/UserScore"));
        Assert.Equal(players[0].gameData.GetPlayerScore().ToString(), Text(Round + "UserPanel/UserScore"));
        Assert.Equal(players[1].gameData.GetPlayerScore().ToString(), Text(Round + "OpponentPanel/OpponentScore"));
        Assert.NotEqual("0", Text(Round + "OpponentPanel/OpponentScore"));

        // AnimateBeingBehind flags are recorded as they are published. The opponent's update from
        // 0 to user+5 publishes none. Its next update to user+6 turns the alarm on, and the user's
        // own update from user to user+1 turns it off, giving true then false.
        int user = players[0].gameData.GetPlayerScore();
        players[1].gameData.board.myBus.Publish(new BoardChannel.ScoreUpdateEvent(user + 5, 0, players[1]));
        Assert.Empty(alarms);
        players[1].gameData.board.myBus.Publish(new BoardChannel.ScoreUpdateEvent(user + 6, user + 5, players[1]));
        players[0].gameData.board.myBus.Publish(new BoardChannel.ScoreUpdateEvent(user + 1, user, players[0]));
        Assert.Equal(new[] { true, false }, alarms);
    }

    [Fact]
    public void TheOpponentsLevelFollowsTheUsersResultsAndIsKeptAcrossStarts()
    {
        Start();
        // Winning raises the user's level by one. The next round's opponent plays at that level
        // plus 3, the round-2 modifier. Losing takes the user's level back down and clears the
        // modifier.
        int level = tm.GetLocalPlayer().GetLevel(false);
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        PlayRound();
        Win();
        Assert.Equal(level + 1, tm.GetLocalPlayer().GetLevel(false));
        Tap(Results + "continueButton");
        PlayRound();
        Assert.Equal(level + 1 + 3, players[1].GetLevel(false));
        Lose();
        Assert.Equal(level, tm.GetLocalPlayer().GetLevel(false));
        Assert.Equal(0, players[0].gameData.GetLevelTemporaryModifier());
        // A level set directly survives EmptyTheScene and a start that keeps prefs.
        tm.GetLocalPlayer().SetLevel(level + 5);

        EmptyTheScene();
        Start(keepPrefs: true);
        Assert.Equal(level + 5, tm.GetLocalPlayer().GetLevel(false));
    }

    [Fact]
    public void TheDebugGameMenuEndsTheGameAndStopsAndStartsTheComputerOpponent()
    {
        Start();
        // Debug functions are collected by name as DebugGame publishes them. The component is
        // created before the round starts.
        Dictionary<string, UnityEngine.Events.UnityAction> functions = new Dictionary<string, UnityEngine.Events.UnityAction>();
        EventBus.Instance.AddListener<DebugChannel.AddDebugFunction>(this, e => functions[e.name] = e.function);
        new GameObject("DebugGame").AddComponent<DebugGame>();
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        PlayRound();

        // "Stop AI" freezes the computer's board for 20 simulated seconds, and "Start AI" lets it
        // move again.
        functions["Stop AI"]();
        string stopped = Layout(players[1].gameData.board);
        PlayerLoop.Run(20f);
        Assert.Equal(stopped, Layout(players[1].gameData.board));
        functions["Start AI"]();
        PlayerLoop.Run(20f);
        Assert.NotEqual(stopped, Layout(players[1].gameData.board));

        // "Draw game" shows the replay result and the tree stays at round 1. "Win game" moves on
        // to round 2, and "Lose game" ends with a cooldown running.
        functions["Draw game"]();
        Assert.Equal("Draw: play the round again", Text(Results + "resultText"));
        Tap(Results + "continueButton");
        Assert.Equal("Round 1", Text(Tree + "roundText"));
        PlayRound();
        functions["Win game"]();
        Assert.Equal("You won!", Text(Results + "resultText"));
        Tap(Results + "continueButton");
        Assert.Equal("Round 2", Text(Tree + "roundText"));
        PlayRound();
        functions["Lose game"]();
        Assert.Equal("You lost", Text(Results + "resultText"));
        Assert.True(tm.GetCooldownSecondsRemained() > 0);
    }

    /// <summary>
    /// Minimal IEndGameResult for driving Tournament directly. It carries only a ResultType and
    /// reports 0 for the score and cards sent. Won and Won4K count as wins and Lost, Lost4K and
    /// Forfeit as losses, so Draw is neither.
    /// </summary>
    class Result : IEndGameResult
    {
        readonly ResultType type;
        public Result(ResultType type) { this.type = type; }
        public ResultType GetResult() { return type; }
        public int GetLocalUserScore() { return 0; }
        public bool IsAnyWin() { return type == ResultType.Won || type == ResultType.Won4K; }
        public bool IsAnyLose() { return type == ResultType.Lost || type == ResultType.Lost4K || type == ResultType.Forfeit; }
        public int GetLocalUserCardsSent() { return 0; }
    }

    [Fact]
    public void ARoundWonGoesOnTheFinaleFinishesALossEndsADrawIsReplayedAndThePracticeIsOneGame()
    {
        // A tournament with three opponents. A draw keeps round 1 but brings a new shuffle model.
        // A win moves on to the next opponent, and the third win finishes it at round 3 with the
        // finale played.
        UnityStandIn.PlayerLoop.Reset();
        List<Player> opponents = new List<Player> { new Player(), new Player(), new Player() };
        Tournament tournament = new Tournament(TournamentType.TOURNAMENT, new Player(), opponents);
        ShuffleModel first = tournament.GetShuffleModel();
        tournament.SetRoundResult(new Result(ResultType.Draw));
        Assert.Equal(1, tournament.GetRoundNumber());
        Assert.NotSame(first, tournament.GetShuffleModel());
        tournament.SetRoundResult(new Result(ResultType.Won));
        Assert.Same(opponents[1], tournament.GetOpponent());
        tournament.SetRoundResult(new Result(ResultType.Won4K));
        Assert.False(tournament.IsOver());
        tournament.SetRoundResult(new Result(ResultType.Won));
        Assert.True(tournament.IsFinishedWithFinalePlayed() && tournament.IsOver());
        Assert.Equal(3, tournament.GetRoundNumber());

        // A forfeit in round 1 makes the tournament over without the finale. A practice with a
        // single opponent is over after one game, even a draw.
        Tournament lost = new Tournament(TournamentType.TOURNAMENT, new Player(), opponents);
        lost.SetRoundResult(new Result(ResultType.Forfeit));
        Assert.True(lost.IsOver() && !lost.IsFinishedWithFinalePlayed());

        Tournament practice = new Tournament(TournamentType.PRACTICE, new Player(), opponents.Take(1).ToList());
        practice.SetRoundResult(new Result(ResultType.Draw));
        Assert.True(practice.IsOver() && !practice.IsFinishedWithFinalePlayed());
    }

    [Fact]
    public void TheResultIsADrawOnEqualScoresAFourKingsWinOrLossOnAFullBoardAndALossKeepsItsMargin()
    {
        // The user 60 against the opponent 60 is a draw, and 60 against 63 is a loss by 3. With
        // the opponent's 52 cards sent, the loss becomes Lost4K. With the user at 154 and 52 cards
        // sent, the result is Won4K, and with 51 cards sent only Won.
        UnityStandIn.PlayerLoop.Reset();
        Player user = new Player { isLocalPlayer = true };
        Player opponent = new Player();
        user.gameData.board = new SolitaireBoardModel(1, user);
        List<Player> match = new List<Player> { user, opponent };
        user.gameData.SetPlayerScore(60);
        opponent.gameData.SetPlayerScore(60);
        Assert.Equal(ResultType.Draw, new EndGameResult(match).GetResult());
        opponent.gameData.SetPlayerScore(63);
        EndGameResult lost = new EndGameResult(match);
        Assert.Equal(ResultType.Lost, lost.GetResult());
        Assert.Equal(3, lost.GetLossPointDifference());
        opponent.gameData.CardsSent = 52;
        Assert.Equal(ResultType.Lost4K, new EndGameResult(match).GetResult());
        user.gameData.SetPlayerScore(154);
        user.gameData.CardsSent = 52;
        Assert.Equal(ResultType.Won4K, new EndGameResult(match).GetResult());
        user.gameData.CardsSent = 51;
        Assert.Equal(ResultType.Won, new EndGameResult(match).GetResult());
    }

    [Fact]
    public void AgainstTwoOpponentsATieWithTheTrailingOneIsALossMeasuredToTheWinner()
    {
        // The user has 60, the winner 70 and the other 60. Tying the trailing player is still a
        // loss. With the other at 50, the margin is measured to the top score, 70 - 60 = 10.
        UnityStandIn.PlayerLoop.Reset();
        Player user = new Player { isLocalPlayer = true };
        Player winner = new Player();
        Player other = new Player();
        List<Player> match = new List<Player> { user, winner, other };
        user.gameData.SetPlayerScore(60);
        winner.gameData.SetPlayerScore(70);
        other.gameData.SetPlayerScore(60);
        Assert.Equal(ResultType.Lost, new EndGameResult(match).GetResult());
        other.gameData.SetPlayerScore(50);
        Assert.Equal(10, new EndGameResult(match).GetLossPointDifference());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AUserStuckAfterAnOpponentLosesOnFallingLastAndTheEndedMatchNoLongerHearsTheBoards(bool gameDataRenewedFirst)
    {
        // Three dealt boards. endedMatchOpponent shares the third player's current game data
        // object, so it keeps reaching the ended match's board even after that player is given new
        // data.
        UnityStandIn.PlayerLoop.Reset();
        List<Player> match = new List<Player> { new Player { isLocalPlayer = true }, new Player(), new Player() };
        foreach (Player player in match)
        {
            player.gameData.board = new SolitaireBoardModel(1, player);
            player.gameData.board.myBus.Publish(new SolitaireChannel.StartDeal());
        }
        Player endedMatchOpponent = new Player { gameData = match[2].gameData };
        // With true, a listener added before EndGameManager renews every player's game data on
        // TheGameHasFinished, with scores of 0, 5 and 10 by position.
        if (gameDataRenewedFirst)
        {
            // The versus build's next round hears the end first and gives the players new game
            // data, here with the user trailing.
            EventBus.Instance.AddListener<GameChannel.TheGameHasFinished>(this, e => match.ForEach(p =>
            {
                p.gameData = new PlayerGameData(p);
                p.gameData.SetPlayerScore(match.IndexOf(p) * 5);
            }));
        }
        // The heard listener is added after the renewal listener, so when renewal is on it runs
        // first.
        new EndGameManager(match);
        EventBus.Instance.AddListener<GameChannel.TheGameHasFinished>(this, e => heard.Add(e.gameResult.GetResult().ToString()));
        // Opponent 1 gets stuck at 5, then the user gets stuck, then opponent 2 reaches 10 and
        // moves. The user, stuck after an opponent and behind, loses, and exactly one result is
        // heard.
        match[1].gameData.SetPlayerScore(5);
        match[1].gameData.SetStuck(true);
        match[0].gameData.SetStuck(true);
        match[2].gameData.SetPlayerScore(10);
        VersusTests.SendAceHome(match[2]);
        PlayerLoop.Run(2f);
        Assert.Equal(new[] { "Lost" }, heard);

        // After the match has ended, a move on the old board publishes no PauseGame.
        List<GameChannel.PauseGame> paused = BoardTests.Record<GameChannel.PauseGame>(EventBus.Instance);
        VersusTests.SendAceHome(endedMatchOpponent);
        Assert.Empty(paused);
    }
}
