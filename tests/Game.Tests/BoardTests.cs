/*
 * Tests the Klondike board model without any views by dealing a board from a shuffle value, or
 * gathering all 52 cards onto the draw pile and placing chosen cards by hand, then driving it
 * through its own calls and events and checking piles, faces, scores and published events. Dealt
 * and Empty build the board, Put rearranges it outside the rules, and Record subscribes a list to
 * a bus before the action under test so every matching event is captured. Managers such as
 * UndoManager, AutoEndManager, BonusManager and PlayerScore are attached per test, so each test
 * only exercises the ones it creates.
 */
using System.Collections.Generic;
using System.Linq;
using AlraVex;
using Jalbelio.Events;
using UndoPowerUp;
using Xunit;
using Source = BoardChannel.MoveCardSource;

public class BoardTests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so this runs before each one and clears work
    /// scheduled on PlayerLoop by an earlier test.
    /// </summary>
    public BoardTests()
    {
        UnityStandIn.PlayerLoop.Reset();
    }

    /// <summary>
    /// A player's board as a game screen builds it, dealt from the shuffle value.
    /// </summary>
    static SolitaireBoardModel Dealt(int shuffle, Player player = null)
    {
        player = player ?? new Player();
        SolitaireBoardModel board = new SolitaireBoardModel(new ShuffleModel(shuffle).GetValue(), player);
        // Managers built from the player alone, such as UndoManager and AutoEndManager, act on
        // this board in these tests, so the player's link to it is set before any of them is made.
        player.gameData.board = board;
        board.canDrag = true;
        board.moveWithAnimations = true;
        board.shouldHandleNewGameButton = true;
        // Each board gets its own end-game bus, so a test can record UserFinishedGame and
        // UserGotStuck for this board alone.
        board.endGameManagerBus = EventBus.BusFactory();
        // Publishing StartDeal on the board's bus performs the deal, and it completes within this
        // call.
        board.myBus.Publish(new SolitaireChannel.StartDeal());
        return board;
    }

    /// <summary>
    /// A dealt board (the one given, else a new one) with every card gathered face down on the draw
    /// pile, for placing by hand.
    /// </summary>
    internal static SolitaireBoardModel Empty(SolitaireBoardModel board = null)
    {
        board = board ?? Dealt(1);
        // The keys are copied first because Put rewrites each card's dictionary entry while the
        // loop runs.
        foreach (Card card in board.cardModelToPileModel.Keys.ToList())
        {
            Put(board, board.pileDraw, card.Value, card.Suit, false);
        }
        return board;
    }

    static Card Put(SolitaireBoardModel board, CardPileModel pile, CardValue value, CardSuit suit, bool up = true)
    {
        Card card = board.cardModelToPileModel.Keys.First(c => c.Value == value && c.Suit == suit);
        // The card leaves its current pile before it is added, so putting a card onto the pile it
        // already sits in moves it to the top instead of duplicating it.
        board.cardModelToPileModel[card].cards.Remove(card);
        pile.cards.Add(card);
        board.cardModelToPileModel[card] = pile;
        // Put skips the rules and publishes no event; it only sets the card's pile, its place on
        // top and its face.
        if (up) { card.TurnFaceUp(); } else { card.TurnFaceDown(); }
        return card;
    }

    internal static List<T> Record<T>(IEventBus bus)
    {
        List<T> events = new List<T>();
        // The list is also passed as the listener's owner, and its Add method is the callback, so
        // the returned list fills as events are published.
        bus.AddListener<T>(events, events.Add);
        return events;
    }

    internal static string Layout(SolitaireBoardModel board)
    {
        // Only the tableau and the draw pile are joined, tableau first, which is what a fresh deal
        // fills; the discard and the foundations are left out.
        return string.Join("|", board.pilesTableau.Concat(new[] { board.pileDraw }).Select(p => string.Join(",", p.cards)));
    }

    [Fact]
    public void DealGivesSevenTableauPilesWithTheirTopUpAndTheRestOnTheDrawPile()
    {
        Player player = new Player();
        // The board is built by hand rather than with Dealt so that the BoardGeneratedCards
        // recorder is attached before the deal.
        SolitaireBoardModel board = new SolitaireBoardModel(42, player);
        player.gameData.board = board;
        List<BoardChannel.BoardGeneratedCards> generated = Record<BoardChannel.BoardGeneratedCards>(board.myBus);
        board.myBus.Publish(new SolitaireChannel.StartDeal());

        // Pile i holds i + 1 cards with only the top face up, so 1 + 2 + ... + 7 = 28 cards are
        // dealt and 52 - 28 = 24 are left face down on the draw pile.
        for (int i = 0; i < 7; i++)
        {
            CardPileModel pile = board.pilesTableau[i];
            Assert.Equal(i + 1, pile.GetCardsCount());
            Assert.True(pile.GetLastCard().IsFaceUp());
            Assert.Equal(i, pile.GetFaceDownCardsCount());
        }
        Assert.Equal(24, board.pileDraw.GetCardsCount());
        Assert.Equal(24, board.pileDraw.GetFaceDownCardsCount());
        Assert.Equal(52, board.cardModelToPileModel.Count);
        Assert.True(board.dealWasDone);
        Assert.Single(generated);

        // Dealing the same shuffle value twice gives the same layout, and a different value gives
        // a different one.
        Assert.Equal(Layout(board), Layout(Dealt(42)));
        Assert.NotEqual(Layout(board), Layout(Dealt(43)));
    }

    [Fact]
    public void RulesAllowKlondikeMovesOnlyAndBlockCoveredCards()
    {
        SolitaireBoardModel board = Empty();
        KlondikeRules rules = board.cardRules;
        CardPileModel[] t = board.pilesTableau;
        CardPileModel hearts = board.pileFoundations[CardSuit.HEART];
        // Card by card, t[0] gets a face-down nine, then a red eight and a black seven as a valid
        // run; t[6] gets two spades, a jack under a ten, which do not form a run.
        Card hidden = Put(board, t[0], CardValue.NINE, CardSuit.CLUB, false);
        Card eightRed = Put(board, t[0], CardValue.EIGHT, CardSuit.DIAMOND);
        Card sevenBlack = Put(board, t[0], CardValue.SEVEN, CardSuit.SPADE);
        Card nineBlack = Put(board, t[1], CardValue.NINE, CardSuit.SPADE);
        Card nineRed = Put(board, t[2], CardValue.NINE, CardSuit.HEART);
        Card king = Put(board, t[3], CardValue.KING, CardSuit.CLUB);
        Card queen = Put(board, t[3], CardValue.QUEEN, CardSuit.HEART);
        Card ace = Put(board, t[4], CardValue.ACE, CardSuit.HEART);
        Card two = Put(board, t[5], CardValue.TWO, CardSuit.HEART);
        Card jack = Put(board, t[6], CardValue.JACK, CardSuit.SPADE);
        Put(board, t[6], CardValue.TEN, CardSuit.SPADE);

        Assert.True(rules.IsLegalMove(eightRed, t[0], t[1]));
        Assert.False(rules.IsLegalMove(eightRed, t[0], t[2]));
        // A face-down card cannot be moved, and in t[6] the jack is covered by a same-colour ten,
        // so it cannot leave its pile either.
        Assert.False(rules.IsLegalMove(hidden, t[0], t[1]));
        Assert.False(rules.IsLegalMove(jack, t[6], t[2]));
        // Foundations start at the ace, and a diamond eight cannot go home onto the empty diamond
        // foundation.
        Assert.False(rules.IsLegalMove(two, t[5], hearts));
        Assert.True(rules.IsLegalMove(ace, t[4], hearts));
        Assert.False(rules.IsLegalMove(eightRed, t[0], board.pileFoundations[CardSuit.DIAMOND]));
        // Blocked cards are the face-down nine in t[0] and the jack in t[6], which sits under a
        // card that does not continue its run; every other pile counts 0.
        Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 1 }, t.Select(p => p.GetBlockedCardsCount()));

        // Moving the eight takes the seven above it along, and uncovering the face-down nine turns
        // it face up.
        board.myBus.Publish(new BoardChannel.MoveCardsFromPileToPile(eightRed, t[0], t[1], Source.CONTROLLER));
        Assert.Equal(new[] { nineBlack, eightRed, sevenBlack }, t[1].cards);
        Assert.True(hidden.IsFaceUp());

        Assert.True(board.SendCardToBestPile(ace, Source.PLAYER_INPUT));
        Assert.True(board.SendCardToBestPile(two, Source.PLAYER_INPUT));
        Assert.Equal(new[] { ace, two }, hearts.cards);
        Assert.False(rules.CardCanBeMovedFrom(two, hearts));
        // SendCardToBestPile returns false when the card has nowhere to go: the queen finds no
        // free black king, and the empty t[4] accepts only a king.
        Assert.False(board.SendCardToBestPile(queen, Source.PLAYER_INPUT));
        Assert.False(rules.IsLegalMove(nineRed, t[2], t[4]));
        // The king is sent to the pile the ace left empty and carries the queen on top of it.
        Assert.True(board.SendCardToBestPile(king, Source.PLAYER_INPUT));
        Assert.Equal(new[] { king, queen }, t[4].cards);

        List<bool> results = new List<bool>();
        // The animated move reports its outcome through the callback; an illegal move reports
        // false once and leaves the card where it was.
        board.myBus.Publish(new BoardChannel.MoveCardsFromPileToPileWithAnimation(nineRed, t[2], t[0], Source.PLAYER_INPUT, ok => results.Add(ok)));
        Assert.Equal(new[] { false }, results);
        Assert.Same(t[2], board.cardModelToPileModel[nineRed]);
    }

    [Fact]
    public void DrawTurnsCardsOntoTheDiscardAndAResetAndItsUndoPutThemBack()
    {
        SolitaireBoardModel board = Dealt(7);
        // Constructing the UndoManager with the player wires undo to this board; the test reaches
        // it only by publishing UndoActionEvent.
        UndoManager undo = new UndoManager(board.player);
        List<Card> drawn = new List<Card>();
        while (board.pileDraw.GetCardsCount() > 0)
        {
            drawn.Add(board.pileDraw.GetLastCard());
            board.Draw(Source.PLAYER_INPUT);
            Assert.True(board.pileDiscard.GetLastCard().IsFaceUp());
        }
        // Each draw lays the draw pile's top card face up on the discard, so the discard holds the
        // drawn cards in the order they were drawn.
        Assert.Equal(drawn, board.pileDiscard.cards);

        // Drawing from an empty draw pile resets the deck: the discard goes back face down in
        // reverse order, so the first card drawn is on top again, and the reset counts as one
        // flip.
        board.Draw(Source.PLAYER_INPUT);
        Assert.Equal(0, board.pileDiscard.GetCardsCount());
        Assert.Equal(drawn.First(), board.pileDraw.GetLastCard());
        Assert.Equal(24, board.pileDraw.GetFaceDownCardsCount());
        Assert.Equal(1, board.boardState.numFlipsSinceLastFoundationMove);

        // One undo reverses one step, so the first undo reverses the reset and restores the
        // discard and the flip counter.
        board.myBus.Publish(new BoardChannel.UndoActionEvent());
        Assert.Equal(drawn, board.pileDiscard.cards);
        Assert.All(drawn, c => Assert.True(c.IsFaceUp()));
        Assert.Equal(0, board.boardState.numFlipsSinceLastFoundationMove);

        // The second undo reverses the last draw, returning that card face down to the top of the
        // draw pile.
        board.myBus.Publish(new BoardChannel.UndoActionEvent());
        Assert.Equal(drawn.Last(), board.pileDraw.GetLastCard());
        Assert.True(drawn.Last().IsFaceDown());
    }

    [Fact]
    public void UndoPutsTheLastMoveBackWithinItsLimitedUsesAndNotPastAFoundation()
    {
        SolitaireBoardModel board = Empty();
        CardPileModel[] t = board.pilesTableau;
        Card hidden = Put(board, t[0], CardValue.FIVE, CardSuit.CLUB, false);
        Card seven = Put(board, t[0], CardValue.SEVEN, CardSuit.HEART);
        Put(board, t[1], CardValue.EIGHT, CardSuit.SPADE);
        Card ace = Put(board, t[2], CardValue.ACE, CardSuit.CLUB);
        Put(board, t[3], CardValue.EIGHT, CardSuit.CLUB);
        // The LimitedUsageModel allows one undo before it is depleted.
        LimitedUsageModel uses = new LimitedUsageModel(1, "undo");
        UndoManager undo = new UndoManager(board.player, uses);
        List<BoardChannel.UndoButtonChangeState> button = Record<BoardChannel.UndoButtonChangeState>(board.myBus);

        // With black eights on t[1] and t[3], the seven goes onto t[1], and uncovering the five
        // turns it face up.
        board.SendCardToBestPile(seven, Source.PLAYER_INPUT);
        Assert.True(hidden.IsFaceUp());
        Assert.True(button.Last().shouldBeActive);

        // The undo turns the uncovered card face down again, spends the only use and disables the
        // button.
        board.myBus.Publish(new BoardChannel.UndoActionEvent());
        Assert.Same(seven, t[0].GetLastCard());
        Assert.True(hidden.IsFaceDown());
        Assert.True(uses.IsDepleted());
        Assert.False(button.Last().shouldBeActive);

        // After the use is spent, the undo event does nothing and the seven stays on t[1].
        board.SendCardToBestPile(seven, Source.PLAYER_INPUT);
        board.myBus.Publish(new BoardChannel.UndoActionEvent());
        Assert.Same(seven, t[1].GetLastCard());

        uses.Reset();
        board.SendCardToBestPile(ace, Source.PLAYER_INPUT);
        // After a move to a foundation the undo button stays disabled even with a use left, and
        // the following undo changes nothing.
        Assert.False(button.Last().shouldBeActive);
        board.myBus.Publish(new BoardChannel.UndoActionEvent());
        Assert.Same(ace, board.pileFoundations[CardSuit.CLUB].GetLastCard());
        Assert.Same(seven, t[1].GetLastCard());
    }

    [Fact]
    public void UndoWithoutAnimationsSpendsItsLimitedUseAndTurnsADrawnCardBackDown()
    {
        SolitaireBoardModel board = Dealt(7);
        // Turning animations off takes the direct move path, where undo must still spend its use
        // and restore the card face down.
        board.moveWithAnimations = false;
        LimitedUsageModel uses = new LimitedUsageModel(1, "undo");
        new UndoManager(board.player, uses);
        Card drawn = board.pileDraw.GetLastCard();
        board.Draw(Source.PLAYER_INPUT);

        board.myBus.Publish(new BoardChannel.UndoActionEvent());
        Assert.Same(drawn, board.pileDraw.GetLastCard());
        Assert.True(drawn.IsFaceDown());
        Assert.True(uses.IsDepleted());
    }

    [Fact]
    public void ScoreIsAPointPerCardSentAndOneMoreForTheFirstToSendIt()
    {
        // Two separate boards share one BonusManager, which decides which player sends a card
        // first.
        SolitaireBoardModel first = Empty(), second = Empty();
        List<Player> players = new List<Player> { first.player, second.player };
        BonusManager bonus = new BonusManager();
        bonus.Init(players);
        foreach (Player p in players)
        {
            p.managers.scoreManager = new PlayerScore(p, bonus);
        }
        List<BoardChannel.ScoreUpdateEvent> scores = Record<BoardChannel.ScoreUpdateEvent>(second.myBus);

        // The first board's ace of spades scores 1 point plus 1 for being first to send it, for a
        // total of 2.
        first.SendCardToBestPile(Put(first, first.pilesTableau[0], CardValue.ACE, CardSuit.SPADE), Source.PLAYER_INPUT);
        // Trace for the second board: the ace of spades scores 1 because the other board sent it
        // first, then the ace of hearts scores 1 + 1, so it ends with 3 points and one card sent
        // first.
        second.SendCardToBestPile(Put(second, second.pilesTableau[0], CardValue.ACE, CardSuit.SPADE), Source.PLAYER_INPUT);
        second.SendCardToBestPile(Put(second, second.pilesTableau[0], CardValue.ACE, CardSuit.HEART), Source.PLAYER_INPUT);

        Assert.Equal(2, first.player.gameData.GetPlayerScore());
        Assert.Equal(3, second.player.gameData.GetPlayerScore());
        Assert.Equal(1, second.player.gameData.CardsSentFirst);
        // Each ScoreUpdateEvent carries the new and the previous score, recorded only on the
        // second board's bus: 0 to 1, then 1 to 3.
        Assert.Equal(new[] { "1/0", "3/1" }, scores.Select(s => s.score + "/" + s.oldScore));
        Assert.Same(second.player, scores[0].player);
    }

    [Fact]
    public void AutoEndSendsFaceUpCardsHomeAndTheFinishedBoardEndsTheGame()
    {
        SolitaireBoardModel board = Empty();
        BonusManager bonus = new BonusManager();
        bonus.Init(new List<Player> { board.player });
        new PlayerScore(board.player, bonus);
        CardSuit[] suits = { CardSuit.CLUB, CardSuit.DIAMOND, CardSuit.SPADE, CardSuit.HEART };
        for (int s = 0; s < 4; s++)
        {
            // Each of the first four tableau piles gets its suit from king down to ace, all face
            // up, so every ace is on top and every card can go home in turn.
            for (int v = 13; v >= 1; v--)
            {
                Put(board, board.pilesTableau[s], (CardValue)v, suits[s]);
            }
        }
        List<BoardChannel.UserFinishedGame> finished = Record<BoardChannel.UserFinishedGame>(board.endGameManagerBus);
        AutoEndManager autoEnd = new AutoEndManager(board.player);

        // AutoEndManager starts working on StartGame, which is published on the global
        // EventBus.Instance with this board's buses.
        EventBus.Instance.Publish(new GameChannel.StartGame(new List<Player> { board.player }, board.myBus, board.endGameManagerBus));

        Assert.All(board.pileFoundations.Values, f => Assert.Equal(13, f.GetCardsCount()));
        // AutoEndManager fired once for each of the 52 cards, and the full board published exactly
        // one UserFinishedGame with finished4k set.
        Assert.Equal(52, autoEnd.triggerCount);
        Assert.Single(finished);
        Assert.True(finished[0].finished4k);
        Assert.Same(board.player, finished[0].user);
        Assert.Equal(154, board.player.gameData.GetPlayerScore());
        autoEnd.Disable();
    }

    [Fact]
    public void AutoEndStoppedWhilePausedSendsNothingInTheNextGame()
    {
        SolitaireBoardModel board = Empty();
        List<BoardChannel.MoveCardsFromPileToPileWithAnimation> moves = Record<BoardChannel.MoveCardsFromPileToPileWithAnimation>(board.myBus);
        new AutoEndManager(board.player);
        // The same StartGame event is reused so the second game starts on this board's buses.
        GameChannel.StartGame start = new GameChannel.StartGame(new List<Player> { board.player }, board.myBus, board.endGameManagerBus);
        EventBus.Instance.Publish(start);
        EventBus.Instance.Publish(new GameChannel.PauseGame());
        EventBus.Instance.Publish(new GameChannel.BeforeStopGame());
        // After the pause and BeforeStopGame, an ace is exposed on the tableau, a card
        // AutoEndManager could send home if it were still running.
        Put(board, board.pilesTableau[0], CardValue.ACE, CardSuit.CLUB);

        // Starting again and resuming must not bring back the stopped auto-end, so no animated
        // move is published.
        EventBus.Instance.Publish(start);
        EventBus.Instance.Publish(new GameChannel.ResumeGame());
        Assert.Empty(moves);
    }

    [Fact]
    public void AStuckBoardOffersANewGameAndAStuckPlayerIsReportedToTheEndOfGame()
    {
        SolitaireBoardModel board = Empty();
        CardValue[] downValues = { CardValue.ACE, CardValue.TWO, CardValue.THREE, CardValue.FOUR };
        int column = 0;
        foreach (CardValue value in downValues)
        {
            foreach (CardSuit suit in new[] { CardSuit.DIAMOND, CardSuit.HEART })
            {
                // Trace: column++ % 7 spreads the eight red aces to fours over columns 0 to 6 and
                // back to 0, all face down.
                Put(board, board.pilesTableau[column++ % 7], value, suit, false);
            }
        }
        Put(board, board.pilesTableau[6], CardValue.ACE, CardSuit.CLUB, false);
        Put(board, board.pilesTableau[5], CardValue.ACE, CardSuit.SPADE, false);
        // The face-up tops are black twos to a five with every ace and red low card hidden, so
        // neither the tableau nor the face-down draw pile offers a legal move.
        CardValue[] tops = { CardValue.TWO, CardValue.TWO, CardValue.THREE, CardValue.THREE, CardValue.FOUR, CardValue.FOUR, CardValue.FIVE };
        for (int i = 0; i < 7; i++)
        {
            Put(board, board.pilesTableau[i], tops[i], i % 2 == 0 ? CardSuit.CLUB : CardSuit.SPADE);
        }
        List<BoardChannel.EnableNewGameButton> newGame = Record<BoardChannel.EnableNewGameButton>(board.myBus);
        List<BoardChannel.UserGotStuck> stuck = Record<BoardChannel.UserGotStuck>(board.endGameManagerBus);

        // Each pass draws the whole pile and then draws once more to reset it; the new-game button
        // stays off until the STUCK_DECK_RESETS-th reset.
        for (int resets = 0; resets < SolitaireBoardModel.STUCK_DECK_RESETS; resets++)
        {
            Assert.Empty(newGame);
            while (board.pileDraw.GetCardsCount() > 0)
            {
                board.Draw(Source.PLAYER_INPUT);
            }
            board.Draw(Source.PLAYER_INPUT);
        }
        Assert.Single(newGame);

        // Setting stuck twice publishes UserGotStuck only once, on the end-game bus.
        board.player.gameData.SetStuck(true);
        board.player.gameData.SetStuck(true);
        Assert.Single(stuck);
        Assert.Same(board.player, stuck[0].user);
    }
}
