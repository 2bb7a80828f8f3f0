/*
 * Tests the Klondike board on screen: Show builds a slot, attaches the PlayerBoard prefab and
 * gives its view model the board through Init, then adds scoring, and PlayerLoop.Run advances time
 * so animations finish. The tests tap and drag the views with Pointer, then compare what each pile
 * view holds (its container's children) with the model's cards, and check sprites, highlights,
 * buttons and floating score text. Most tests deal with DeckDealerTestTableau so that known cards
 * sit on top of the draw pile, and turn auto-end off so cards stay where the test puts them.
 */
using System.Collections.Generic;
using System.Linq;
using AlraVex;
using Jalbelio.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Source = BoardChannel.MoveCardSource;

/// <summary>
/// The board on screen as a game screen puts it there: the PlayerBoard prefab attached to a slot
/// and given its model by Init, then scored; played by taps and drags on its views.
/// </summary>
public class BoardViewTests
{
    /// <summary>
    /// Both fields are set by Show; view is only assigned inside the AttachPrefab callback.
    /// </summary>
    SolitaireBoardModel board;
    SolitaireBoardKlondikeVM view;

    /// <summary>
    /// The user's board dealt from the shuffle value, or by the dealer given (DeckDealerTestTableau:
    /// K to 8 of each suit on its tableau pile, the rest on the draw pile with the hearts on top).
    /// </summary>
    void Show(int shuffle, IDeckDealer dealer = null, bool autoEnd = true, string element = "SolitaireBoard", bool local = true)
    {
        // Listeners on the global EventBus.Instance and work scheduled by earlier tests are
        // cleared, so old boards cannot react to this test's events.
        PlayerLoop.Reset();
        EventBus.Instance.ClearAllEventListeners();
        // The EventSystem is what lets Pointer taps and drags reach the views.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject root = new GameObject("Root");
        root.AddComponent<SlotManager>();
        // The slot is a child of the SlotManager's object and is named so AttachPrefab can find it
        // as "slot_board".
        new GameObject("slot_board").transform.SetParent(root.transform, false);
        Player player = new Player { isLocalPlayer = local };
        board = new SolitaireBoardModel(new ShuffleModel(shuffle).GetValue(), player);
        player.gameData.board = board;
        // An opponent's board (local false) neither drags, animates nor handles the new-game
        // button.
        board.canDrag = board.moveWithAnimations = board.shouldHandleNewGameButton = local;
        board.endGameManagerBus = EventBus.BusFactory();
        board.deckDealer = dealer ?? board.deckDealer;
        // The view is created in the callback, so it exists only once the prefab is attached, and
        // Init then builds the card and pile views from the model.
        EventBus.Instance.Publish(new SlotChannel.AttachPrefab("PlayerBoard", element, "slot_board", go =>
        {
            view = go.GetComponent<SolitaireBoardKlondikeVM>();
            view.Init(board);
        }));
        BonusManager bonus = new BonusManager();
        bonus.Init(new List<Player> { player });
        // Scoring is wired after the view exists, so score changes can show up as floating score
        // text on it.
        player.managers.scoreManager = new PlayerScore(player, bonus);
        if (!autoEnd)
        {
            player.managers.autoEndManager.Disable();
        }
        // One second of frames lets the dealing animations finish before the test acts.
        PlayerLoop.Run(1f);
    }

    GameObject CardView(CardValue value, CardSuit suit)
    {
        // The card is found in the model by value and suit, then mapped to its view; First throws
        // if no such card exists.
        return view.cardModelToViewModel[board.cardModelToPileModel.Keys.First(c => c.Value == value && c.Suit == suit)].gameObject;
    }

    GameObject PileView(CardPileModel pile)
    {
        return view.pileModelToViewModel[pile].gameObject;
    }

    /// <summary>
    /// The cards whose views the pile's view holds, bottom first.
    /// </summary>
    List<Card> Shown(CardPileModel pile)
    {
        return view.pileModelToViewModel[pile].container.Cast<Transform>().Select(t => t.GetComponent<CardViewModel>().GetCard()).ToList();
    }

    static string Sprite(GameObject cardView)
    {
        // The face image's sprite name is "Back" for a face-down card and Suit_Value (such as
        // HEART_ACE) for a face-up one.
        return cardView.transform.Find("CenterContainer/Image").GetComponent<Image>().sprite.name;
    }

    string Layout()
    {
        // Every pile is written as its view's cards, then "@", then the model's cards, so
        // comparing two layouts catches a change to either and any mismatch between them.
        return string.Join("|", board.pilesTableau.Concat(new[] { board.pileDraw, board.pileDiscard }).Concat(board.pileFoundations.Values)
            .Select(p => string.Join(",", Shown(p)) + "@" + string.Join(",", p.cards)));
    }

    static void Tap(GameObject target)
    {
        Pointer.Tap(target);
        // Half a second of frames lets the move animation a tap starts play out.
        PlayerLoop.Run(0.5f);
    }

    static void Drag(GameObject from, GameObject to)
    {
        Pointer.Drag(from, to);
        PlayerLoop.Run(0.5f);
    }

    [Fact]
    public void TheBoardIsDealtOnScreenWithEachTableauTopFaceUp()
    {
        Show(42);

        for (int i = 0; i < 7; i++)
        {
            CardPileModel pile = board.pilesTableau[i];
            Assert.Equal(pile.cards, Shown(pile));
            Card top = pile.GetLastCard();
            Assert.Equal(top.Suit + "_" + top.Value, Sprite(view.cardModelToViewModel[top].gameObject));
            List<float> heights = pile.cards.Select(c => view.cardModelToViewModel[c].transform.localPosition.y).ToList();
            // Heights must decrease strictly from the bottom card up, so each card sits below the
            // one under it and no two overlap exactly.
            Assert.Equal(heights.OrderByDescending(y => y).Distinct(), heights);
        }
        Assert.Equal(board.pileDraw.cards, Shown(board.pileDraw));
        Assert.All(board.pileDraw.cards, c => Assert.Equal("Back", Sprite(view.cardModelToViewModel[c].gameObject)));
        Assert.Equal(52, view.cardModelToViewModel.Count);
    }

    [Fact]
    public void ATapSendsTheCardToItsFoundationElseToATableauPileAndAnIllegalTapChangesNothing()
    {
        Show(1, new DeckDealerTestTableau(), autoEnd: false);
        GameObject draw = PileView(board.pileDraw);

        // The ace of hearts starts on top of the draw pile: the first tap draws it to the discard,
        // and the second sends it to its foundation.
        Tap(CardView(CardValue.ACE, CardSuit.HEART));
        Tap(CardView(CardValue.ACE, CardSuit.HEART));
        Assert.Equal("ACE of HEART", string.Join(",", Shown(board.pileFoundations[CardSuit.HEART])));
        // Being the only player, it is first to send the ace, so the card scores 1 + 1 = 2, also
        // shown as "+2".
        Assert.Equal(2, board.player.gameData.GetPlayerScore());
        Assert.Equal("+2", view.animationLayer.transform.Find("ScoreAnimationNumber(on)").GetComponent<Text>().text);

        // Six more draws put the two to seven of hearts on the discard, so the seven is on top.
        for (int i = 0; i < 6; i++)
        {
            Tap(draw);
        }
        Tap(CardView(CardValue.SEVEN, CardSuit.HEART));
        // Skipping the king to the nine leaves the end of the club pile, where the tapped seven
        // lands; the tableau move scores nothing.
        Assert.Equal("EIGHT of CLUB,SEVEN of HEART", string.Join(",", Shown(board.pilesTableau[0]).Skip(5)));

        string before = Layout();
        // The eight of diamonds has no legal place to go, so the tap must leave both views and
        // models unchanged.
        Tap(CardView(CardValue.EIGHT, CardSuit.DIAMOND));
        Assert.Equal(before, Layout());
        Assert.Equal(2, board.player.gameData.GetPlayerScore());
    }

    [Fact]
    public void ADraggedCardOrRunMovesOntoALegalPileAndGoesBackFromAnIllegalOne()
    {
        Show(1, new DeckDealerTestTableau(), autoEnd: false);
        GameObject draw = PileView(board.pileDraw);
        for (int i = 0; i < 7; i++)
        {
            Tap(draw);
        }
        string drawn = Layout();
        // A seven of hearts onto a red eight is illegal, so nothing moves.
        Drag(CardView(CardValue.SEVEN, CardSuit.HEART), CardView(CardValue.EIGHT, CardSuit.HEART));
        Assert.Equal(drawn, Layout());
        Drag(CardView(CardValue.SEVEN, CardSuit.HEART), CardView(CardValue.EIGHT, CardSuit.SPADE));
        for (int i = 0; i < 6; i++)
        {
            Tap(draw);
        }
        // After six more draws, the six of spades is on top of the discard and is dragged onto the
        // seven.
        Drag(CardView(CardValue.SIX, CardSuit.SPADE), CardView(CardValue.SEVEN, CardSuit.HEART));

        // Dragging the seven carries the six above it, moving the run as one onto the eight of
        // clubs.
        Drag(CardView(CardValue.SEVEN, CardSuit.HEART), CardView(CardValue.EIGHT, CardSuit.CLUB));
        Assert.Equal("EIGHT of CLUB,SEVEN of HEART,SIX of SPADE", string.Join(",", Shown(board.pilesTableau[0]).Skip(5)));
        Assert.Equal(board.pilesTableau[0].cards, Shown(board.pilesTableau[0]));
        Assert.Equal(board.pilesTableau[2].cards, Shown(board.pilesTableau[2]));

        string before = Layout();
        GameObject eight = CardView(CardValue.EIGHT, CardSuit.DIAMOND);
        Vector3 place = eight.transform.localPosition;
        Drag(eight, CardView(CardValue.EIGHT, CardSuit.HEART));
        Assert.Equal(before, Layout());
        // A rejected drag puts the card view back at its exact starting position and leaves no
        // animation running.
        Assert.Equal(place, eight.transform.localPosition);
        Assert.False(board.IsBoardBusyWithAnimation());
    }

    List<CardViewModel> Views(CardPileModel pile)
    {
        return view.pileModelToViewModel[pile].container.Cast<Transform>().Select(t => t.GetComponent<CardViewModel>()).ToList();
    }

    [Fact]
    public void APilesNextCardSlotIsWhereItsNextCardIsLaidAfterAnotherPileWasLaidOutTighter()
    {
        Show(1, new DeckDealerTestTableau(), autoEnd: false);
        for (int i = 0; i < 7; i++)
        {
            Tap(PileView(board.pileDraw));
        }
        CardPileModel tight = board.pilesTableau[0];
        // Rearranging t[0] with a max height of 120 lays it out tighter than the board does.
        new CardPileViewBehaviourPileDynamic(Views(tight), view.pileModelToViewModel[tight], 120).ArrangeCardViews();
        GameObject eight = CardView(CardValue.EIGHT, CardSuit.SPADE);
        CardPileModel pile = board.cardModelToPileModel[eight.GetComponent<CardViewModel>().GetCard()];
        // The slot is computed for the eight's pile with the board's own tableau max height,
        // before the drag.
        Vector3 slot = new CardPileViewBehaviourPileDynamic(Views(pile), view.pileModelToViewModel[pile], view.maxHeightForTableau).GetNextVisibleCardLocalPosition();

        Drag(CardView(CardValue.SEVEN, CardSuit.HEART), eight);
        // The dropped seven lands on the computed slot, so the tighter layout of t[0] does not
        // shift where the other pile lays its next card.
        Assert.Equal(slot, CardView(CardValue.SEVEN, CardSuit.HEART).transform.localPosition);
    }

    [Fact]
    public void TappingTheDrawPileTurnsACardAndTappingItEmptyResetsTheDeck()
    {
        Show(7, autoEnd: false);
        // The draw pile's cards are reversed so the list starts with the top card, the order they
        // will be drawn.
        List<Card> deck = Enumerable.Reverse(board.pileDraw.cards).ToList();

        while (board.pileDraw.GetCardsCount() > 0)
        {
            Tap(view.cardModelToViewModel[board.pileDraw.GetLastCard()].gameObject);
            Card drawn = Shown(board.pileDiscard).Last();
            Assert.Equal(drawn.Suit + "_" + drawn.Value, Sprite(view.cardModelToViewModel[drawn].gameObject));
        }
        Assert.Equal(deck, Shown(board.pileDiscard));

        // Tapping the empty pile's view, not a card, resets the deck.
        Tap(PileView(board.pileDraw));
        Assert.Empty(Shown(board.pileDiscard));
        // The reset returns the cards to the draw pile in reverse order, so the first card drawn
        // is again on top, with every card back face down.
        Assert.Equal(deck, Enumerable.Reverse(Shown(board.pileDraw)));
        Assert.All(deck, c => Assert.Equal("Back", Sprite(view.cardModelToViewModel[c].gameObject)));
    }

    [Fact]
    public void TheUndoButtonPutsTheLastMoveBackWhileItHasUsesLeft()
    {
        Show(1, new DeckDealerTestTableau(), autoEnd: false);
        GameObject undo = view.transform.Find("slot_undo/UndoButton").gameObject;
        // The undo button is disabled before any move, since there is nothing to undo.
        Assert.False(undo.GetComponent<Button>().interactable);

        for (int i = 0; i < 3; i++)
        {
            Tap(PileView(board.pileDraw));
            Assert.True(undo.GetComponent<Button>().interactable);
            Tap(undo);
            // With this dealer, 24 cards go to the tableau and 28 stay on the draw pile, so each
            // undo puts the drawn ace of hearts back face down.
            Assert.Equal(28, Shown(board.pileDraw).Count);
            Assert.Equal("Back", Sprite(CardView(CardValue.ACE, CardSuit.HEART)));
        }
        // After three undos the quantity reads 0.
        Assert.Equal("0", undo.transform.Find("Quantity").GetComponent<Text>().text);

        // With no uses left, the undo button stays disabled after a draw and tapping it leaves the
        // ace on the discard.
        Tap(PileView(board.pileDraw));
        Assert.False(undo.GetComponent<Button>().interactable);
        Tap(undo);
        Assert.Equal("ACE of HEART", string.Join(",", Shown(board.pileDiscard)));
    }

    [Fact]
    public void AutoEndSendsTheCardsHomeAndTheFinishedBoardEndsThePlayersGameLeavingNoFloatingScore()
    {
        Show(1, new DeckDealerTestTableau());
        List<BoardChannel.UserFinishedGame> finished = BoardTests.Record<BoardChannel.UserFinishedGame>(board.endGameManagerBus);
        EventBus.Instance.Publish(new GameChannel.StartGame(new List<Player> { board.player }, board.myBus, board.endGameManagerBus));

        // Auto-end is on here, so each draw lets it send every card that can go home until the
        // foundations hold all 52.
        for (int i = 0; i < 28; i++)
        {
            Tap(PileView(board.pileDraw));
        }
        Assert.All(board.pileFoundations.Values, f => Assert.Equal(f.cards, Shown(f)));
        Assert.All(board.pileFoundations.Values, f => Assert.Equal(13, Shown(f).Count));
        Assert.Same(board.player, Assert.Single(finished).user);
        Assert.Equal(154, board.player.gameData.GetPlayerScore());
        // After the number-move duration has passed, no floating score text remains on the
        // animation layer.
        PlayerLoop.Run(view.scoringAnimations.numberMoveAnimDuration);
        Assert.DoesNotContain(view.animationLayer.transform.Cast<Transform>(), t => t.name.StartsWith("ScoreAnimationNumber"));
    }

    [Fact]
    public void TheHintButtonShowsALegalMoveForAWhile()
    {
        Show(1, new DeckDealerTestTableau(), autoEnd: false);
        // One draw puts the ace of hearts on the discard, which the hint can then point to.
        Tap(PileView(board.pileDraw));
        GameObject ace = CardView(CardValue.ACE, CardSuit.HEART);
        GameObject foundation = PileView(board.pileFoundations[CardSuit.HEART]);

        // A hint highlights both the card and the pile of a legal move, and the highlight clears
        // once hintDuration has passed.
        Tap(view.transform.Find("slot_hint/HintButton").gameObject);
        Assert.True(ace.transform.Find("CenterContainer/Highlight").gameObject.activeSelf);
        Assert.True(foundation.transform.Find("Highlight").gameObject.activeSelf);
        Assert.True(board.cardRules.IsLegalMove(ace.GetComponent<CardViewModel>().GetCard(), board.pileDiscard, board.pileFoundations[CardSuit.HEART]));

        PlayerLoop.Run(view.hintDuration);
        Assert.False(ace.transform.Find("CenterContainer/Highlight").gameObject.activeSelf);
        Assert.False(foundation.transform.Find("Highlight").gameObject.activeSelf);
    }

    [Fact]
    public void AStuckPlayerGetsTheNewGameButtonAndPressingItReportsThePlayerStuck()
    {
        Show(3);
        GameObject button = view.transform.Find("slot_new_game/NewGameButton").gameObject;
        List<BoardChannel.UserGotStuck> stuck = BoardTests.Record<BoardChannel.UserGotStuck>(board.endGameManagerBus);
        // The new-game button stays hidden until the board publishes EnableNewGameButton.
        Assert.False(button.activeSelf);

        // What the board publishes once no move is left (BoardTests).
        board.myBus.Publish(new BoardChannel.EnableNewGameButton());
        Assert.True(button.activeSelf);
        // Tapping it reports the player stuck once on the end-game bus and hides the button again.
        Tap(button);

        Assert.Same(board.player, Assert.Single(stuck).user);
        Assert.False(button.activeSelf);
    }

    [Fact]
    public void TheOpponentsBoardShowsTheCardsItSendsHome()
    {
        // The opponent element with a non-local player starts without card views; a card view is
        // made only when that card is sent home.
        Show(1, new DeckDealerTestTableau(), element: "SolitaireBoardOpponent", local: false);
        SolitaireBoardOpponentViewModel opponent = (SolitaireBoardOpponentViewModel)view;
        Assert.Empty(view.cardModelToViewModel);

        // The opponent's moves come from the controller: the draw puts the ace of hearts on the
        // discard, and the move event sends it to its foundation.
        board.Draw(Source.CONTROLLER);
        Card ace = board.pileDiscard.GetLastCard();
        board.myBus.Publish(new BoardChannel.MoveCardsFromPileToPile(ace, board.pileDiscard, board.pileFoundations[CardSuit.HEART], Source.CONTROLLER));
        PlayerLoop.Run(0.5f);

        Assert.Equal(new[] { ace }, Shown(board.pileFoundations[CardSuit.HEART]));
        Assert.Same(opponent.suitFoundations[CardSuit.HEART], view.pileModelToViewModel[board.pileFoundations[CardSuit.HEART]]);
        // Only the card that went home has a view, the foundation's view is the opponent's hearts
        // foundation, and the send shows "+2".
        Assert.Single(view.cardModelToViewModel);
        Assert.Equal("+2", view.animationLayer.transform.Find("ScoreAnimationNumber(on)").GetComponent<Text>().text);
    }
}
