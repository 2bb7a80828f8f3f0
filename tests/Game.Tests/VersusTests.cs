/*
 * Drives the versus build through the same boot the host uses. Start resets the player loop, marks
 * the practice game and tutorial as done, swaps in the tournament screen flow, boots the "versus"
 * bundle and taps Play on the main menu. Listeners added right after boot capture the tournament
 * and coin managers as they are provided. They also append a short label to heard for each opened
 * screen, match start, pause, resume and game result. Each test then asserts on that log, on scene
 * objects found by path and on the managers' models, so PlayMatch, Players and the path constants
 * all need Start first.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AlraVex;
using AlraVex.MHSerializationChannel;
using Jalbelio.Base;
using Jalbelio.Coins;
using Jalbelio.Events;
using Jalbelio.VersusSolitaire;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static StartTests;
using static TournamentTests;

/// <summary>
/// The versus build (bundle "versus"), started as the host starts it, on the tournament part of the
/// app's flow: the versus match on the round screen, its ribbons and its end.
/// </summary>
public class VersusTests
{
    /// <summary>
    /// The path constants are joined at compile time. Bottom is the local player's board and Top
    /// the opponent's, both inside the round screen's versus modal, while the three ribbons sit
    /// under Modals.
    /// </summary>
    const string Tree = Modals + "TournamentTreeScreen/Content/TournamentTree/";
    const string Match = "RootScreenContainer/Container/TournamentRoundScreen/Content/GameVersusModal/";
    const string Bottom = Match + "user_versus_bottom/user_bottom/";
    const string Top = Match + "user_versus_top/user_top/";
    const string Ribbon = Modals + "PreGameRibbonScreen/Content/VersusStartGameModal/";
    const string PauseRibbon = Modals + "VersusPauseModalScreen/Content/VersusStartGameModal/";
    const string PostRibbon = Modals + "PostGameRibbonScreen/Content/PostGameRibbon/";

    /// <summary>
    /// Both stay null until their provider events arrive after boot, so every helper that reads
    /// them relies on Start having run.
    /// </summary>
    VersusTournamentManager tm;
    CoinManager coins;
    /// <summary>
    /// Holds screen type names, "start" with the two local-player flags, "paused", "resumed" and
    /// result names. Tests filter it with StartsWith or Contains unless they clear it first and
    /// then check exact order.
    /// </summary>
    readonly List<string> heard = new List<string>();

    void Start()
    {
        PlayerLoop.Reset();
        // These are set before the bundle boots, so they are already in place when the app starts.
        MHPlayerPrefs.SetPref(PrefType.BOOL, "ppKeyPracticeGamePlayed", true);
        StartTests.PastTheTutorial();
        // The flow is given by assembly-qualified name, so the config resolves
        // TournamentTests.TournamentFlow from the test assembly.
        ConfigManager.ConfigMain.Screen_flow = typeof(TournamentTests.TournamentFlow).AssemblyQualifiedName;
        Host.Boot.Start("versus");
        // The cast requires the provided manager to be a VersusTournamentManager; any other type
        // throws InvalidCastException here.
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, e => tm = (VersusTournamentManager)e.instance);
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<CoinManager>>(this, e => coins = e.instance);
        EventBus.Instance.AddListener<Jalbelio.Navigation.NavigationChannel.AutoOpen>(this, e => heard.Add(e.screen.GetType().Name));
        // Logs whether each side is local; the tests expect exactly "start True False", meaning
        // player1 is local and player2 is not.
        EventBus.Instance.AddListener<GameVersusChannel.StartGame>(this, e => heard.Add("start " + e.player1.isLocalPlayer + " " + e.player2.isLocalPlayer));
        EventBus.Instance.AddListener<GameChannel.PauseGame>(this, e => heard.Add("paused"));
        EventBus.Instance.AddListener<GameChannel.ResumeGame>(this, e => heard.Add("resumed"));
        // The result enum's name, such as "Won" or "Won4K", is what the end-of-match tests look
        // for.
        EventBus.Instance.AddListener<GameChannel.TheGameHasFinished>(this, e => heard.Add(e.gameResult.GetResult().ToString()));
        Tap("RootScreenContainer/Container/MainMenuScreen/Content/MainMenuPrefab/PlayButton");
    }

    List<Player> Players()
    {
        // Index 0 is the local player on the bottom board and index 1 the opponent on top, as the
        // first test asserts.
        return tm.GetTournamentModel().players;
    }

    /// <summary>
    /// Opens the round from the tree and confirms both ribbon sides, bottom first; the match starts
    /// only after both have confirmed.
    /// </summary>
    void PlayMatch()
    {
        Tap(Tree + "playButton");
        Tap(Ribbon + "readyBottom");
        Tap(Ribbon + "readyTop");
    }

    /// <summary>
    /// Sends the player's first ace home, as a move of the board does.
    /// </summary>
    internal static void SendAceHome(Player player)
    {
        SolitaireBoardModel board = player.gameData.board;
        // Takes the first ace, in the dictionary's key order, that is not already on a foundation;
        // First throws once all four aces are home.
        Card ace = board.cardModelToPileModel.Keys.First(c => c.Value == CardValue.ACE && board.cardModelToPileModel[c].pileType != CardPileType.Foundation);
        // Published on the board's own bus with PLAYER_INPUT as source, so the score and bars
        // react as they do to play.
        board.myBus.Publish(new BoardChannel.MoveCardsFromPileToPile(ace, board.cardModelToPileModel[ace], board.pileFoundations[ace.Suit], BoardChannel.MoveCardSource.PLAYER_INPUT));
    }

    /// <summary>
    /// What `show` prints under the object.
    /// </summary>
    static string Shown(GameObject go)
    {
        StringWriter dump = new StringWriter();
        // Bar and the card-sprite assertions search this text for markers such as "(fill …)" and
        // "(sprite …)".
        SceneDump.Write(dump, go);
        return dump.ToString();
    }

    static float Bar(string board)
    {
        // Each bar object's name ends with its side, so passing Bottom selects
        // ScoreProgressBarBottom and any other board selects ScoreProgressBarTop.
        string shown = Shown(GameObject.Find(board + "slot_score_progress/ScoreProgressBar" + (board == Bottom ? "Bottom" : "Top")));
        // Takes the number after "bar (fill ", so "bar (fill 0.813)" gives 0.813; the invariant
        // culture keeps the dot as the decimal separator.
        return float.Parse(Regex.Match(shown, @"bar \(fill ([0-9.]+)\)").Groups[1].Value, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void TheMatchOpensWithThePreGameRibbonAndStartsOnBothBoardsDealtAlikeOnceBothPlayersConfirmTakingTheFee()
    {
        Start();
        Tap(Tree + "playButton");
        Assert.Contains("PreGameRibbonScreen", heard);
        Assert.Same(tm.GetLocalPlayer(), Players()[0]);
        Assert.Same(tm.GetRoundModel().GetOpponent(), Players()[1]);
        SolitaireBoardModel bottom = Players()[0].gameData.board;
        SolitaireBoardModel top = Players()[1].gameData.board;
        Assert.Same(bottom, GameObject.Find(Bottom).GetComponent<SolitaireBoardVersusVM>().getModel());
        Assert.Same(top, GameObject.Find(Top).GetComponent<SolitaireBoardVersusVM>().getModel());
        // After dealing the tableau, 52 − 28 = 24 cards stay in the draw pile.
        Assert.Equal(24, bottom.pileDraw.GetCardsCount());
        Assert.Equal(Layout(bottom), Layout(top));
        Assert.NotNull(GameObject.Find(Top + "slot_foundations/PlayerFoundationTop"));
        // 20 coins before the match; the fee of 10 is taken only once both players have confirmed.
        Assert.Equal(20, coins.GetAvailableCoins());

        Tap(Ribbon + "readyBottom");
        // One confirmation alone never starts the match.
        Assert.DoesNotContain(heard, h => h.StartsWith("start"));
        Tap(Ribbon + "readyTop");
        Assert.Equal(new[] { "start True False" }, heard.Where(h => h.StartsWith("start")));
        Assert.Null(GameObject.Find(Modals + "PreGameRibbonScreen"));
        Assert.NotNull(GameObject.Find(Bottom + "slot_pause/PauseButton"));
        Assert.NotNull(GameObject.Find(Top + "slot_pause/PauseButton"));
        Assert.Equal(10, coins.GetAvailableCoins());
    }

    [Fact]
    public void BothBoardsTakeInputAndEachScoreChangeMovesTheRelativeScoreBarsOfBoth()
    {
        Start();
        PlayMatch();
        SolitaireBoardModel bottom = Players()[0].gameData.board;
        SolitaireBoardModel top = Players()[1].gameData.board;
        SolitaireBoardVersusVM topView = GameObject.Find(Top).GetComponent<SolitaireBoardVersusVM>();
        Pointer.Tap(topView.cardModelToViewModel[top.pileDraw.GetLastCard()].gameObject);
        // Tapping the top draw pile turns a card only on the top board, so the bottom count stays
        // at 24.
        PlayerLoop.Run(1f);
        Assert.Equal(23, top.pileDraw.GetCardsCount());
        Assert.Equal(24, bottom.pileDraw.GetCardsCount());
        SolitaireBoardVersusVM bottomView = GameObject.Find(Bottom).GetComponent<SolitaireBoardVersusVM>();
        // A turned card that fits a foundation goes there at once, so it is known before the tap.
        Card turned = bottom.pileDraw.GetLastCard();
        Pointer.Tap(bottomView.cardModelToViewModel[turned].gameObject);
        PlayerLoop.Run(1f);
        Assert.Equal(23, bottom.pileDraw.GetCardsCount());
        // After the turn, the newly exposed draw card shows its back while the turned card shows
        // its suit and value sprite.
        Assert.Contains("(sprite Back)", Shown(bottomView.cardModelToViewModel[bottom.pileDraw.GetLastCard()].gameObject));
        Assert.Contains("(sprite " + turned.Suit + "_" + turned.Value + ")", Shown(bottomView.cardModelToViewModel[turned].gameObject));
        AssertBarsShowTheScores();

        SendAceHome(Players()[0]);
        AssertBarsShowTheScores();
        SendAceHome(Players()[1]);
        AssertBarsShowTheScores();
        // After each side sends an ace home, both scores are positive, so the top bar lies
        // strictly between its ends.
        Assert.InRange(Bar(Top), 0.01f, 0.99f);
    }

    void AssertBarsShowTheScores()
    {
        // Scores are read as floats so the share below is not integer division.
        float bottomScore = Players()[0].gameData.GetPlayerScore(), topScore = Players()[1].gameData.GetPlayerScore();
        float total = bottomScore + topScore;
        // `show` rounds the fill half away from zero (13/16 shows 0.813).
        Assert.Equal(total == 0 ? 0.5f : bottomScore / total, Bar(Bottom), 3, System.MidpointRounding.AwayFromZero);
        Assert.Equal(total == 0 ? 0.5f : topScore / total, Bar(Top), 3, System.MidpointRounding.AwayFromZero);
    }

    [Fact]
    public void AStuckPlayerStartsTheCountdownOnBothBoardsWhoseEndShowsTheResultThenTheTournament()
    {
        Start();
        PlayMatch();
        // Enabling the top board's new-game button lets the stuck opponent tap it. That starts a
        // three-minute countdown on both boards, shown as 02:59 at once.
        Players()[1].gameData.board.myBus.Publish(new BoardChannel.EnableNewGameButton());
        Tap(Top + "slot_new_game/NewGameButton");
        Assert.Equal("02:59", Text(Bottom + "slot_end_game_timer/EndGameTimerBottom/endGameTimerText"));
        Assert.Equal("02:59", Text(Top + "slot_end_game_timer/EndGameTimerTop/endGameTimerText"));
        GameObject.Find(Bottom + "slot_end_game_timer/EndGameTimerBottom/LastSecondsAnimation").GetComponent<DG.Tweening.DOTweenAnimation>().onPlay.AddListener(() => heard.Add("last seconds"));
        // 100 s later the top timer shows 01:19 (179 − 100 = 79 s). No result has come in yet and
        // the last-seconds animation has not played.
        PlayerLoop.Run(100f);
        Assert.Equal("01:19", Text(Top + "slot_end_game_timer/EndGameTimerTop/endGameTimerText"));
        Assert.DoesNotContain("Won", heard);
        Assert.DoesNotContain("last seconds", heard);

        // Scores are set directly so the local player leads 20 to 10 when the countdown ends, 180
        // s in (100 + 80).
        Players()[0].gameData.SetPlayerScore(20);
        Players()[1].gameData.SetPlayerScore(10);
        PlayerLoop.Run(80f);
        Assert.Contains("last seconds", heard);
        Assert.Equal("You won!", Text(PostRibbon + "resultText"));
        Assert.Equal("10", Text(PostRibbon + "topScore"));
        // The ribbon shows before the result event. Two more seconds close the match and ribbon,
        // record Won and show the tree at round 2.
        PlayerLoop.Run(2f);
        Assert.Contains("Won", heard);
        Assert.Null(GameObject.Find(Match));
        Assert.Null(GameObject.Find(Modals + "PostGameRibbonScreen"));
        Assert.Equal("Round 2", Text(Tree + "roundText"));
    }

    [Fact]
    public void APausedMatchWaitsForBothPlayersAndGoingToTheBackgroundPausesItUntilItComesBack()
    {
        Start();
        PlayMatch();
        // Cleared so the pause check sees exactly two entries, in order.
        heard.Clear();
        Tap(Bottom + "slot_pause/PauseButton");
        Assert.Equal(new[] { "paused", "VersusPauseModalScreen" }, heard);
        Assert.False(GameObject.Find(Match).GetComponent<GameVersus>().gameIsRunning);
        // Transform.Find reaches inactive children, which GameObject.Find does not, so the hidden
        // top pause button can still be checked.
        Assert.False(GameObject.Find(Match + "user_versus_top").transform.Find("user_top/slot_pause/PauseButton").gameObject.activeSelf);

        // Resuming needs both sides ready, in either order; here the top side confirms first.
        Tap(PauseRibbon + "readyTop");
        Assert.DoesNotContain("resumed", heard);
        Tap(PauseRibbon + "readyBottom");
        Assert.Equal("resumed", heard.Last());
        Assert.Null(GameObject.Find(Modals + "VersusPauseModalScreen"));
        Assert.True(GameObject.Find(Match).GetComponent<GameVersus>().gameIsRunning);

        // The back action opens the pause modal as well, and both sides confirm again to go on.
        Back();
        Assert.Equal("VersusPauseModalScreen", heard.Last());
        Tap(PauseRibbon + "readyTop");
        Tap(PauseRibbon + "readyBottom");

        heard.Clear();
        // Going to the background stops the match, and coming back resumes it without any ribbon.
        PlayerLoop.SetApplicationPaused(true);
        Assert.False(GameObject.Find(Match).GetComponent<GameVersus>().gameIsRunning);
        PlayerLoop.SetApplicationPaused(false);
        Assert.Equal("resumed", heard.Last());
        Assert.True(GameObject.Find(Match).GetComponent<GameVersus>().gameIsRunning);
    }

    [Fact]
    public void EachFinishedBoardEndsItsMatchAndWinningTheFinaleLeadsToTheWinScreensWithTheFeeTakenOnce()
    {
        Start();
        // Three rounds, each won by filling the local foundations, which gives the result Won4K.
        for (int round = 1; round <= 3; round++)
        {
            Assert.Equal("Round " + round, Text(Tree + "roundText"));
            // Every round starts from a score of 0.
            Assert.Equal(0, Players()[0].gameData.GetPlayerScore());
            PlayMatch();
            Players()[0].gameData.board.FillFoundations();
            PlayerLoop.Run(0.5f);
            Assert.Equal("You won with all four kings!", Text(PostRibbon + "resultText"));
            // Two seconds let the ribbon close and the tree show the next round before the loop
            // checks it.
            PlayerLoop.Run(2f);
        }
        Assert.Equal(new[] { "Won4K", "Won4K", "Won4K" }, heard.Where(h => h.StartsWith("Won")));
        Assert.Equal(3, heard.Count(h => h == "TournamentTreeScreen"));
        Assert.Contains("TournamentTreeEndTransitionScreen", heard);
        // The 20 starting coins drop to 10, so the fee is taken once for the whole tournament.
        Assert.Equal(10, coins.GetAvailableCoins());
    }

    [Fact]
    public void TheMatchStartsOnceWhicheverOrderItsGatesComeIn()
    {
        Start();
        // Taps go through Pointer without running the loop between them, so all gates arrive
        // before any frame. Nothing starts until the loop runs, and then it starts exactly once.
        Pointer.Tap(GameObject.Find(Tree + "playButton"));
        Pointer.Tap(GameObject.Find(Ribbon + "readyBottom"));
        Pointer.Tap(GameObject.Find(Ribbon + "readyTop"));
        Assert.DoesNotContain(heard, h => h.StartsWith("start"));
        PlayerLoop.Run(2f);
        Assert.Single(heard, h => h.StartsWith("start"));
        Assert.Equal(10, coins.GetAvailableCoins());
        Assert.True(GameObject.Find(Match).GetComponent<GameVersus>().gameIsRunning);
    }
}
