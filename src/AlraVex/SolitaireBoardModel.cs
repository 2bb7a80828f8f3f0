using System.Collections.Generic;
using System.Linq;
using Jalbelio.Base;
using Jalbelio.Events;

namespace AlraVex
{
	/// <summary>
	/// One player's Klondike board: the deck dealt from the shuffle value, the piles, and the moves
	/// asked for on its own bus (myBus). Each move is reported by AfterCardsReachedDestination.
	/// </summary>
	public class SolitaireBoardModel : MHModel
	{
		/// <summary>
		/// Enough for drags and animations plus the ones reserved by undo, magic and deck reset.
		/// </summary>
		const int MOVING_PILES_COUNT = 6;
		/// <summary>
		/// Deck resets without a card sent to a foundation after which a board with no move left
		/// but a reveal counts as stuck.
		/// </summary>
		public const int STUCK_DECK_RESETS = 2;

		public Player player;
		public IEventBus myBus = EventBus.BusFactory();
		public IEventBus endGameManagerBus;

		public bool canDrag;
		public bool moveWithAnimations;
		public bool shouldHandleNewGameButton;
		public bool dealWasDone;
		public int powerupBlockers;

		public CardPileModel pileDraw;
		public CardPileModel pileDiscard;
		public CardPileModel[] pilesTableau = new CardPileModel[7];
		public Dictionary<CardSuit, CardPileModel> pileFoundations = new Dictionary<CardSuit, CardPileModel>();
		public Dictionary<Card, CardPileModel> cardModelToPileModel = new Dictionary<Card, CardPileModel>();
		public List<MovingPileModel> movingPiles = new List<MovingPileModel>();
		public MovingPileModel deckResetMovingPile;

		public KlondikeRules cardRules;
		public Deck<Card> deckModel;
		public IDeckDealer deckDealer = new DeckDealer();
		public BoardState boardState;
		public readonly HintPowerUp.HintStrategy hintStrategy;

		readonly int shuffleValue;
		bool newGameButtonEnabled;
		public bool finished { get; private set; }
		bool faceDownCardsLeft = true;

		public SolitaireBoardModel(int shuffleValue, Player player)
		{
			this.shuffleValue = shuffleValue;
			this.player = player;
			cardRules = new KlondikeRules(this);
			pileDraw = new CardPileModel(CardPileType.Deck_Draw, this, "Draw");
			pileDiscard = new CardPileModel(CardPileType.Deck_Discard, this, "Discard");
			for (int i = 0; i < pilesTableau.Length; i++)
			{
				pilesTableau[i] = new CardPileModel(CardPileType.Tableau, this, "Tableau " + i);
			}
			foreach (CardSuit suit in System.Enum.GetValues(typeof(CardSuit)))
			{
				pileFoundations[suit] = new CardPileModel(CardPileType.Foundation, this, "Foundation " + suit);
			}
			for (int i = 0; i < MOVING_PILES_COUNT; i++)
			{
				movingPiles.Add(new MovingPileModel(this, "Moving " + i, i % 2 == 0));
			}
			deckResetMovingPile = GetFirstFreeMovingPile(true);
			deckResetMovingPile.SetReserved("deckReset");

			// Counted before the reset below runs, so the stuck check sees the new count.
			boardState = new BoardState(myBus);
			hintStrategy = new HintPowerUp.HintStrategy(this);

			myBus.AddListener<SolitaireChannel.StartDeal>(this, AtStartDeal);
			myBus.AddListener<BoardChannel.MoveCardsFromPileToPile>(this, AtMoveCards);
			myBus.AddListener<BoardChannel.MoveCardsFromPileToPileWithAnimation>(this, AtMoveCardsWithAnimation);
			myBus.AddListener<BoardChannel.DeckReset>(this, AtDeckReset);
		}

		public MovingPileModel GetFirstFreeMovingPile(bool flat)
		{
			return movingPiles.Find(p => p.IsFree() && p.flat == flat);
		}

		public bool IsBoardBusyWithAnimation()
		{
			foreach (Card card in cardModelToPileModel.Keys)
			{
				if (card.hasViewInTransit)
				{
					return true;
				}
			}
			return false;
		}

		void AtStartDeal(SolitaireChannel.StartDeal e)
		{
			deckModel = new Deck<Card>();
			deckModel.Init();
			List<Card> cards = new List<Card>(deckModel.GetItems());
			new Shuffler<Card>().ShuffleList(cards, shuffleValue);
			foreach (Card card in cards)
			{
				card.board = this;
				pileDraw.cards.Add(card);
				cardModelToPileModel[card] = pileDraw;
			}

			deckDealer.DealCards(pileDraw, pilesTableau, pileDraw, myBus);
			foreach (CardPileModel pile in pilesTableau)
			{
				pile.TurnFaceUpLastCard();
			}
			dealWasDone = true;
			Log("Dealt shuffle " + shuffleValue);
			myBus.Publish(new BoardChannel.BoardGeneratedCards());
			EventBus.Instance.Publish(new GameChannel.BoardReadyAfterInitPlayer(this));
		}

		/// <summary>
		/// Turns the top of the draw pile onto the discard pile, or resets the deck when the draw
		/// pile is empty.
		/// </summary>
		public void Draw(BoardChannel.MoveCardSource source)
		{
			Card card = pileDraw.GetLastCard();
			if (card == null)
			{
				myBus.Publish(new BoardChannel.DeckReset(source));
				return;
			}
			card.TurnFaceUp();
			myBus.Publish(new BoardChannel.MoveCardsFromPileToPile(card, pileDraw, pileDiscard, source));
		}

		/// <summary>
		/// Sends the card where it can go: its foundation first, else the first tableau pile that
		/// takes it. Returns false, and moves nothing, when the rules allow no move.
		/// </summary>
		public bool SendCardToBestPile(Card card, BoardChannel.MoveCardSource source)
		{
			CardPileModel from = cardModelToPileModel[card];
			CardPileModel to = null;
			if (cardRules.IsLegalMove(card, from, pileFoundations[card.Suit]))
			{
				to = pileFoundations[card.Suit];
			}
			else
			{
				to = System.Array.Find(pilesTableau, p => cardRules.IsLegalMove(card, from, p));
			}
			if (to == null)
			{
				myBus.Publish(new BoardChannel.MoveCardFailed(new List<Card> { card }));
				return false;
			}
			myBus.Publish(new BoardChannel.MoveCardsFromPileToPileWithAnimation(card, from, to, source));
			return true;
		}

		/// <summary>
		/// Debug win: every card goes to its foundation in order.
		/// </summary>
		public void FillFoundations()
		{
			foreach (Card card in cardModelToPileModel.Keys.OrderBy(c => c.Value).ThenBy(c => c.Suit))
			{
				if (cardModelToPileModel[card] != pileFoundations[card.Suit])
				{
					card.TurnFaceUp();
					MoveCards(new List<Card> { card }, cardModelToPileModel[card], pileFoundations[card.Suit], BoardChannel.MoveCardSource.MAGNET);
				}
			}
		}

		void AtMoveCards(BoardChannel.MoveCardsFromPileToPile e)
		{
			MoveCards(e.sentCards, e.fromPile, e.toPile, e.moveCardSource);
		}

		/// <summary>
		/// The views animate from the arrival; the model moves at once. Undo and magic put cards
		/// where the rules would refuse them, so only other moves are held to the rules.
		/// </summary>
		void AtMoveCardsWithAnimation(BoardChannel.MoveCardsFromPileToPileWithAnimation e)
		{
			CardPileModel from = e.GetOriginalFrom();
			bool checkRules = e.obeyTheRules && e.moveCardSource != BoardChannel.MoveCardSource.UNDO && e.moveCardSource != BoardChannel.MoveCardSource.MAGIC;
			if (checkRules && !cardRules.IsLegalMove(e.sentCards[0], from, e.toPile))
			{
				myBus.Publish(new BoardChannel.MoveCardFailed(e.sentCards));
				if (e.callback != null)
				{
					e.callback(false);
				}
				return;
			}
			bool toFoundation = e.toPile.pileType == CardPileType.Foundation;
			if (toFoundation)
			{
				myBus.Publish(new BoardChannel.SendToFoundationAnimationStarted());
			}
			MoveCards(e.sentCards, from, e.toPile, e.moveCardSource);
			if (toFoundation)
			{
				myBus.Publish(new BoardChannel.SendToFoundationAnimationFinished());
			}
			if (e.callback != null)
			{
				e.callback(true);
			}
		}

		/// <summary>
		/// The whole discard pile goes back onto the draw pile, reversed and face down.
		/// </summary>
		void AtDeckReset(BoardChannel.DeckReset e)
		{
			if (pileDiscard.cards.Count == 0)
			{
				return;
			}
			List<Card> cards = new List<Card>(pileDiscard.cards);
			cards.Reverse();
			foreach (Card card in cards)
			{
				card.TurnFaceDown();
			}
			MoveCards(cards, pileDiscard, pileDraw, e.moveCardSource);
		}

		/// <summary>
		/// The dealer, magic and deck reset move the listed cards alone; any other move takes the
		/// first listed card with every card above it.
		/// </summary>
		void MoveCards(List<Card> listed, CardPileModel from, CardPileModel to, BoardChannel.MoveCardSource source)
		{
			if (listed.Count == 0)
			{
				return;
			}
			List<Card> moved;
			int index = from.cards.IndexOf(listed[0]);
			bool exact = source == BoardChannel.MoveCardSource.DEALER || source == BoardChannel.MoveCardSource.MAGIC || source == BoardChannel.MoveCardSource.MAGNET || (from == pileDiscard && to == pileDraw);
			if (exact)
			{
				moved = new List<Card>(listed);
				foreach (Card card in moved)
				{
					from.cards.Remove(card);
				}
			}
			else
			{
				moved = from.cards.GetRange(index, from.cards.Count - index);
				from.cards.RemoveRange(index, moved.Count);
			}
			to.cards.AddRange(moved);
			foreach (Card card in moved)
			{
				cardModelToPileModel[card] = to;
			}

			var arrival = new BoardChannel.AfterCardsReachedDestination(moved, from, to, this, source);
			Card uncovered = from.GetLastCard();
			bool turnUncovered = from.pileType == CardPileType.Tableau && uncovered != null && uncovered.IsFaceDown() &&
				source != BoardChannel.MoveCardSource.DEALER && source != BoardChannel.MoveCardSource.UNDO;
			arrival.movedCardWasFirstVisible = turnUncovered;
			myBus.Publish(arrival);
			if (turnUncovered)
			{
				uncovered.TurnFaceUp();
			}
			if (dealWasDone)
			{
				CheckBoard();
			}
		}

		void CheckBoard()
		{
			int onFoundations = 0;
			foreach (CardPileModel pile in pileFoundations.Values)
			{
				onFoundations += pile.GetCardsCount();
			}
			if (onFoundations == 52 && !finished)
			{
				finished = true;
				if (endGameManagerBus != null)
				{
					endGameManagerBus.Publish(new BoardChannel.UserFinishedGame(player, true, false));
				}
				return;
			}

			bool faceDown = false;
			foreach (CardPileModel pile in pilesTableau)
			{
				faceDown |= pile.GetFaceDownCardsCount() > 0;
			}
			if (faceDown != faceDownCardsLeft)
			{
				faceDownCardsLeft = faceDown;
				myBus.Publish(new BoardChannel.CheckFaceDownCards(faceDown));
			}

			if (shouldHandleNewGameButton && !newGameButtonEnabled && !finished)
			{
				HintPowerUp.Hint hint = hintStrategy.getAvailableHint();
				if (hint == null || hint.GetHintType() == HintPowerUp.HintType.Magic)
				{
					newGameButtonEnabled = true;
					myBus.Publish(new BoardChannel.EnableNewGameButton());
				}
			}
		}

		public override string ToString()
		{
			return "SolitaireBoardModel shuffle " + shuffleValue;
		}
	}
}
