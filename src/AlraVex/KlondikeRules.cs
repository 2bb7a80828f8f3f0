using Jalbelio.Base;

namespace AlraVex
{
	/// <summary>
	/// Klondike rules: one foundation per suit built up from the Ace; tableau built down in
	/// alternating colours, with a King (or a run headed by one) onto an empty column; a face-up
	/// tableau card moves with the valid run above it; a card on a foundation stays there.
	/// </summary>
	public class KlondikeRules : MHModel
	{
		readonly SolitaireBoardModel board;

		public KlondikeRules(SolitaireBoardModel board)
		{
			this.board = board;
		}

		public bool CanAddCards(Card card, CardPileModel dest)
		{
			Card top = dest.GetLastCard();
			switch (dest.pileType)
			{
				case CardPileType.Foundation:
					if (board.pileFoundations[card.Suit] != dest)
					{
						return false;
					}
					return top == null ? card.Value == CardValue.ACE : top.Value + 1 == card.Value;
				case CardPileType.Tableau:
					if (top == null)
					{
						return card.Value == CardValue.KING;
					}
					return top.IsFaceUp() && FollowsInRun(top, card);
				default:
					return false;
			}
		}

		public bool CardCanBeMovedFrom(Card card, CardPileModel pile)
		{
			int index = pile.cards.IndexOf(card);
			if (index < 0)
			{
				return false;
			}
			if (pile.pileType == CardPileType.Deck_Draw)
			{
				// Every card of the draw pile comes up in turn.
				return true;
			}
			if (card.IsFaceDown())
			{
				return false;
			}
			switch (pile.pileType)
			{
				case CardPileType.Tableau:
					for (int i = index + 1; i < pile.cards.Count; i++)
					{
						if (!FollowsInRun(pile.cards[i - 1], pile.cards[i]))
						{
							return false;
						}
					}
					return true;
				case CardPileType.Deck_Discard:
					return index == pile.cards.Count - 1;
				default:
					return false;
			}
		}

		/// <summary>
		/// A move of the card and the cards above it that both rules allow; a foundation takes one
		/// card at a time.
		/// </summary>
		public bool IsLegalMove(Card card, CardPileModel from, CardPileModel to)
		{
			if (from == to || !CardCanBeMovedFrom(card, from) || !CanAddCards(card, to))
			{
				return false;
			}
			return to.pileType != CardPileType.Foundation || from.GetLastCard() == card;
		}

		bool FollowsInRun(Card lower, Card upper)
		{
			return lower.IsRed() != upper.IsRed() && upper.Value + 1 == lower.Value;
		}
	}
}
