/*
 * Drives the single-player build end to end and checks its solitaire scoring. Start boots the
 * single_player bundle and catches the tournament manager from the bus. Board reads the local
 * player's board through that manager, so Start must run before Board. The scene tests tap paths
 * under Game and MenuBar, run the player loop and read texts. The scorer and stats tests skip the
 * boot and publish board and game events straight onto fresh buses, then check the totals and
 * highscore events that result.
 */
using System.Collections.Generic;
using System.Linq;
using AlraVex;
using Jalbelio.Events;
using Jalbelio.SinglePlayer;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static StartTests;

/// <summary>
/// The single-player build, started as the README says (the single_player bundle), and its
/// scoring rules.
/// </summary>
public class SinglePlayerTests
{
    /// <summary>
    /// Path prefix of the single-player game modal inside the tournament round screen; MenuBar and
    /// the auto-win button hang below it.
    /// </summary>
    const string Game = "RootScreenContainer/Container/TournamentRoundScreen/Content/GameModalSinglePlayer/";
    const string MenuBar = Game + "menu_bar/MenuBarSinglePlayer/";
    /// <summary>
    /// The results labels sit under the shared Modals overlay prefix, not under Game.
    /// </summary>
    const string Results = Modals + "GameResultsScreen/Content/GameResults/";

    /// <summary>
    /// Set by the listener that Start adds; it stays null until a boot has published the manager.
    /// </summary>
    SinglePlayerTournamentManager tm;

    void Start(bool keepPrefs = false)
    {
        // Without keepPrefs the player loop is reset, prefs included, so the bests start empty.
        // With keepPrefs the reset is skipped, so the last start's best score and time survive;
        // the scene is emptied in both cases.
        if (!keepPrefs)
        {
            PlayerLoop.Reset();
        }
        EmptyTheScene();
        Host.Boot.Start("single_player");
        // The cast assumes this bundle provides a SinglePlayerTournamentManager; any other manager
        // type makes the cast throw inside the handler.
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, e => tm = (SinglePlayerTournamentManager)e.instance);
    }

    SolitaireBoardModel Board()
    {
        // Each new game replaces this board, so callers compare the objects returned before and
        // after a deal.
        return tm.GetLocalPlayer().gameData.board;
    }

    [Fact]
    public void AGameIsDealtAndTimedAndTheMenuBarGreyedUntilItStartsDealsNewGamesAndOpensTheSettingsThatBackCloses()
    {
        Start();
        SolitaireBoardModel first = Board();
        // A fresh deal leaves 24 of the 52 cards in the draw pile and 28 (1+2+...+7) in the other
        // piles.
        Assert.Equal(new[] { 24, 28 }, new[] { first.pileDraw.GetCardsCount(), first.cardModelToPileModel.Values.Count(p => p != first.pileDraw) });
        PlayerLoop.Run(2f);
        // Two seconds of loop time show as m:ss.
        Assert.Equal("0:02", Text(MenuBar + "slot_board_timer/BoardTimer"));

        bool greyedAtStart = false;
        // Records whether the new-game button was greyed at the moment the new game starts; the
        // value is read after the deal.
        EventBus.Instance.AddListener<GameChannel.StartGame>(this, e => greyedAtStart = !Find(MenuBar + "NewGameMenuButton").GetComponent<Button>().interactable);
        Tap(MenuBar + "NewGameMenuButton");
        Assert.True(Find(MenuBar + "NewGameMenu").activeSelf);
        Tap(MenuBar + "NewGameMenu/slot_new_game/NewGameButton");
        SolitaireBoardModel second = Board();
        // NotSame proves a new board object, and NotEqual on the layouts proves a different
        // shuffle. No result is recorded for the game that was left unfinished.
        Assert.NotSame(first, second);
        Assert.NotEqual(BoardTests.Layout(first), BoardTests.Layout(second));
        Assert.Null(tm.GetGameResult());
        Assert.True(greyedAtStart);
        Assert.True(Find(MenuBar + "NewGameMenuButton").GetComponent<Button>().interactable);
        // The timer restarts with the new game.
        Assert.Equal("0:00", Text(MenuBar + "slot_board_timer/BoardTimer"));

        Tap(MenuBar + "NewGameMenuButton");
        // Replay re-deals the current game, so the layout equals the second deal rather than a new
        // shuffle.
        Tap(MenuBar + "NewGameMenu/slot_replay/ReplayButton");
        Assert.Equal(BoardTests.Layout(second), BoardTests.Layout(Board()));

        Tap(MenuBar + "SettingsButton");
        Find(Modals + "SettingsScreen/Content/Settings");
        // Escape removes the settings modal entirely, not just its content.
        Back();
        Assert.Null(GameObject.Find(Modals + "SettingsScreen"));
    }

    /// <summary>
    /// A new game dealt with every tableau card face up (kings to eights by suit; the rest drawn).
    /// </summary>
    void DealFaceUp()
    {
        Tap(MenuBar + "NewGameMenuButton");
        // The new-game button is tapped without running the loop. One short tick then lets the new
        // board exist before it is emptied and redealt, and the closing second lets that deal
        // settle.
        Pointer.Tap(Find(MenuBar + "NewGameMenu/slot_new_game/NewGameButton"));
        PlayerLoop.Tick(0.01f);
        SolitaireBoardModel board = BoardTests.Empty(Board());
        new DeckDealerTestTableau().DealCards(board.pileDraw, board.pilesTableau, board.pileDraw, board.myBus);
        PlayerLoop.Run(1f);
    }

    [Fact]
    public void WithEveryCardFaceUpTheGameAutoWinsAndItsResultsCountUpAndShowTheBestsKeptAcrossStarts()
    {
        Start();
        DealFaceUp();
        // While auto-win is playing, the settings button is locked.
        Tap(Game + "slot_auto_win/AutoWinButton");
        Assert.False(Find(MenuBar + "SettingsButton").GetComponent<Button>().interactable);
        PlayerLoop.Run(0.3f);
        Transform numbers = Find(Game + "user_board/SolitaireBoard/AnimationLayer").transform;
        // Collects the texts of the score popups that are active after 0.3 s; each card reaching a
        // foundation shows +10.
        List<string> shown = Enumerable.Range(0, numbers.childCount).Select(numbers.GetChild)
            .Where(n => n.gameObject.activeSelf && n.name == "ScoreAnimationNumber(on)").Select(n => n.GetComponent<Text>().text).ToList();
        Assert.NotEmpty(shown);
        Assert.All(shown, text => Assert.Equal("+10", text));
        // Waits up to 30 s of loop time for the result to appear, then 8 more seconds for the
        // results screen to count up.
        for (int i = 0; i < 30 && tm.GetGameResult() == null; i++)
        {
            PlayerLoop.Run(1f);
        }
        PlayerLoop.Run(8f);
        EndGameResultSinglePlayer first = (EndGameResultSinglePlayer)tm.GetGameResult();
        Assert.Equal(ResultType.Won4K, first.GetResult());
        PlayerScoreSinglePlayerData scores = first.GetScoreData();
        // All 52 cards at 10 each give 520. With no undo and no failed move, both 100-point
        // bonuses are kept.
        Assert.Equal(new[] { 520, 100, 100 }, new[] { scores.scoreCards, scores.scoreUndoBonus, scores.scoreWrongBonus });
        Assert.Equal(first.GetLocalUserScore().ToString(), Text(Results + "Total"));
        // On a first win there is no earlier best, so both bests show a dash and both new-best
        // badges are on.
        Assert.Equal(new[] { "-", "-", first.GetTimeAsClockFormat() }, new[] { Text(Results + "BestScore"), Text(Results + "BestTime"), Text(Results + "TimeRow/Time") });
        Assert.True(Find(Results + "NewBestScore").activeSelf && Find(Results + "NewBestTime").activeSelf);
        Assert.True(Find(MenuBar + "NewGameMenu").activeSelf);

        Start(keepPrefs: true);
        // The second win comes from filling the foundations with auto-end disabled. The results
        // then show the first game's score and time as the bests.
        Board().player.managers.autoEndManager.Disable();
        Board().FillFoundations();
        PlayerLoop.Run(8f);
        Assert.Equal(first.GetLocalUserScore().ToString(), Text(Results + "BestScore"));
        Assert.Equal(first.GetTimeAsClockFormat(), Text(Results + "BestTime"));
        // NewBestTime stays on because this finish beats the first game's time.
        Assert.True(Find(Results + "NewBestTime").activeSelf);
        Tap(MenuBar + "NewGameMenu/slot_new_game/NewGameButton");
        // Starting a new game from the results menu removes the results screen.
        Assert.Null(GameObject.Find(Results));
    }

    static PlayerScoreSinglePlayer Scorer(out SolitaireBoardModel board)
    {
        // Builds a scorer on a bare board outside any boot. The player loop is reset and every bus
        // listener is dropped, so nothing left from an earlier test reacts. The deal start is
        // published before the scorer is created.
        PlayerLoop.Reset();
        EventBus.Instance.ClearAllEventListeners();
        Player player = new Player();
        board = new SolitaireBoardModel(1, player);
        player.gameData.board = board;
        board.myBus.Publish(new SolitaireChannel.StartDeal());
        return new PlayerScoreSinglePlayer(player);
    }

    [Fact]
    public void CardsScoreTenOnAFoundationAndLoseFifteenBackAndAFinishedBoardEarnsEachBonus()
    {
        SolitaireBoardModel board;
        PlayerScoreSinglePlayer scorer = Scorer(out board);
        List<int> told = new List<int>();
        board.myBus.AddListener<BoardChannel.ScoreUpdateEvent>(this, e => told.Add(e.score));
        CardPileModel foundation = board.pileFoundations[CardSuit.HEART];
        List<Card> two = board.pileDraw.cards.Take(2).ToList();
        // Two cards move from the draw pile to the heart foundation by player input: 2 x 10 = 20.
        board.myBus.Publish(new BoardChannel.AfterCardsReachedDestination(two, board.pileDraw, foundation, board, BoardChannel.MoveCardSource.PLAYER_INPUT));
        // Undoing one card off the foundation costs 15: 20 - 15 = 5.
        board.myBus.Publish(new BoardChannel.AfterCardsReachedDestination(two.Take(1).ToList(), foundation, board.pileDraw, board, BoardChannel.MoveCardSource.UNDO));
        // A move between two non-foundation piles publishes no score update, so told keeps only
        // two entries.
        board.myBus.Publish(new BoardChannel.AfterCardsReachedDestination(two.Take(1).ToList(), board.pileDraw, board.pileDiscard, board, BoardChannel.MoveCardSource.PLAYER_INPUT));
        Assert.Equal(new[] { 20, 5 }, told);
        // CardsSent is 1 after two arrivals and one undo.
        Assert.Equal(1, board.player.gameData.CardsSent);

        // Finishing in 90 s earns a 510 time bonus. With no undo and no failed move, the other two
        // bonuses are 100 each: 5 + 510 + 100 + 100 = 715.
        scorer.AddBonuses(90);
        Assert.Equal(new[] { 510, 100, 100 }, new[] { scorer.scores.scoreTimeBonus, scorer.scores.scoreUndoBonus, scorer.scores.scoreWrongBonus });
        Assert.Equal(715, scorer.scores.GetTotalScore());
        // After one valid undo and one failed move, finishing at 601 s leaves the total at the 5
        // card points, so all three bonuses come to zero.
        board.myBus.Publish(new BoardChannel.UndoActionEventValid());
        board.myBus.Publish(new BoardChannel.MoveCardFailed(two));
        scorer.AddBonuses(601);
        Assert.Equal(5, scorer.scores.GetTotalScore());
        // The card maximum is 52 cards at 10 each.
        Assert.Equal(520, PlayerScoreSinglePlayer.GetMaxTotalScoreCards());
    }

    static void Finish(ResultType result, int score, int seconds)
    {
        // Only the card score is filled in; the result carries 52 and the given seconds and goes
        // out on the global bus.
        EventBus.Instance.Publish(new GameChannel.TheGameHasFinished(new EndGameResultSinglePlayer(result, new PlayerScoreSinglePlayerData { scoreCards = score }, 52, seconds)));
    }

    [Fact]
    public void OnlyWonGamesSetTheBestScoreAndTheBestTimeWhichAreKept()
    {
        PlayerLoop.Reset();
        EventBus.Instance.ClearAllEventListeners();
        List<string> told = new List<string>();
        EventBus.Instance.AddListener<GameChannel.NewHighscoreScore>(this, e => told.Add("score"));
        EventBus.Instance.AddListener<GameChannel.NewHighscoreTime>(this, e => told.Add("time"));
        // The stats manager listens from its construction. Each Finish is handled inside Publish,
        // so no loop run is needed before the asserts.
        SinglePlayerStatsManager stats = new SinglePlayerStatsManager();
        // The first win at 900 points and 125 s sets both bests. The win at 800 and 100 s improves
        // only the time, and the win at 950 and 300 s improves only the score. The lost game at
        // 2000 points and 10 s changes neither.
        Finish(ResultType.Won4K, 900, 125);
        Finish(ResultType.Won4K, 800, 100);
        Finish(ResultType.Won4K, 950, 300);
        Finish(ResultType.Lost, 2000, 10);
        Assert.Equal(new[] { "score", "time", "time", "score" }, told);
        Assert.Equal(new[] { 950, 100 }, new[] { stats.bestScore, stats.bestTime });

        // A second manager reads the stored bests back and counts all four finished games, the
        // lost one included.
        SinglePlayerStatsManager later = new SinglePlayerStatsManager();
        Assert.Equal(new[] { 950, 100, 4 }, new[] { later.bestScore, later.bestTime, later.GetNumPlayedGames() });
        // 125 s is two minutes and five seconds.
        Assert.Equal("2:05", SinglePlayerStatsManager.SecondsToNiceTime(125));
    }
}
