using System.Collections.Generic;
using Jalbelio.Base;

namespace AlraVex
{
	public enum CardPileType
	{
		Tableau,
		Foundation,
		Deck_Draw,
		Deck_Discard,
		Moving
	}

	public enum PileHighlight
	{
		HIGHLIGHTED,
		NOT_HIGHLIGHTED
	}

	/// <summary>
	/// An ordered pile of cards; the last card of the list is the top one.
	/// </summary>
	public class CardPileModel : MHModel
	{
		public CardPileType pileType;
		public List<Card> cards = new List<Card>();
		public PileHighlight highlight = PileHighlight.NOT_HIGHLIGHTED;
		public SolitaireBoardModel board;
		protected string name;

		public CardPileModel(CardPileType pileType, SolitaireBoardModel board, string name)
		{
			this.pileType = pileType;
			this.board = board;
			this.name = name;
		}

		public Card GetLastCard()
		{
			return cards.Count > 0 ? cards[cards.Count - 1] : null;
		}

		public int GetCardsCount()
		{
			return cards.Count;
		}

		public Card SearchCard(CardSuit suit, CardValue value)
		{
			return cards.Find(c => c.Suit == suit && c.Value == value);
		}

		public void SetHighlight(PileHighlight newHighlight)
		{
			if (highlight != newHighlight)
			{
				highlight = newHighlight;
				board.myBus.Publish(new BoardChannel.AfterPileHighlightChanged(this, board));
			}
		}

		public byte GetFaceDownCardsCount()
		{
			byte count = 0;
			foreach (Card card in cards)
			{
				if (card.IsFaceDown())
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Cards that cannot be picked up: all below the lowest card the rules let move with the
		/// run above it.
		/// </summary>
		public int GetBlockedCardsCount()
		{
			for (int i = 0; i < cards.Count; i++)
			{
				if (board.cardRules.CardCanBeMovedFrom(cards[i], this))
				{
					return i;
				}
			}
			return cards.Count;
		}

		public void TurnFaceDownLastCard()
		{
			if (cards.Count > 0)
			{
				GetLastCard().TurnFaceDown();
			}
		}

		public void TurnFaceUpLastCard()
		{
			if (cards.Count > 0)
			{
				GetLastCard().TurnFaceUp();
			}
		}

		public override string ToString()
		{
			return name + " (" + cards.Count + ")";
		}
	}

	/// <summary>
	/// Carries cards lifted from a pile while they travel; a reserved one is kept for its owner.
	/// </summary>
	public class MovingPileModel : CardPileModel
	{
		public CardPileModel FromPileModel;
		public string reservedBy;
		public bool flat;

		public MovingPileModel(SolitaireBoardModel board, string name, bool flat) : base(CardPileType.Moving, board, name)
		{
			this.flat = flat;
		}

		public void SetReserved(string owner)
		{
			reservedBy = owner;
		}

		public bool IsFree()
		{
			return reservedBy == null && cards.Count == 0;
		}
	}
}
