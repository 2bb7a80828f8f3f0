using AlraVex;
using Jalbelio.Base;

namespace HintPowerUp
{
	/// <summary>
	/// Finds the next useful operation on a board: a card to its foundation, a tableau move that
	/// turns up a card or frees a column for a King, the discard to the tableau, then a draw or a
	/// deck reset. Once the deck went round STUCK_DECK_RESETS times with no card sent home, only a
	/// reveal (Magic) is left, or nothing when no card is face down.
	/// </summary>
	public class HintStrategy : MHModel
	{
		readonly SolitaireBoardModel board;

		public HintStrategy(SolitaireBoardModel board)
		{
			this.board = board;
		}

		public Hint getAvailableHint()
		{
			KlondikeRules rules = board.cardRules;
			CardPileModel discard = board.pileDiscard;
			Card discardTop = discard.GetLastCard();

			if (discardTop != null && rules.IsLegalMove(discardTop, discard, board.pileFoundations[discardTop.Suit]))
			{
				return new Hint(HintType.CardMove, discardTop, discard, board.pileFoundations[discardTop.Suit]);
			}
			foreach (CardPileModel pile in board.pilesTableau)
			{
				Card top = pile.GetLastCard();
				if (top != null && rules.IsLegalMove(top, pile, board.pileFoundations[top.Suit]))
				{
					return new Hint(HintType.CardMove, top, pile, board.pileFoundations[top.Suit]);
				}
			}
			foreach (CardPileModel pile in board.pilesTableau)
			{
				int first = pile.GetBlockedCardsCount();
				if (first >= pile.cards.Count)
				{
					continue;
				}
				Card card = pile.cards[first];
				// Worth it when it turns up a card, or empties a column that a King can use.
				if (first > 0 ? !pile.cards[first - 1].IsFaceDown() : card.Value == CardValue.KING)
				{
					continue;
				}
				foreach (CardPileModel dest in board.pilesTableau)
				{
					if (rules.IsLegalMove(card, pile, dest))
					{
						return new Hint(HintType.CardMove, card, pile, dest);
					}
				}
			}
			if (discardTop != null)
			{
				foreach (CardPileModel dest in board.pilesTableau)
				{
					if (rules.IsLegalMove(discardTop, discard, dest))
					{
						return new Hint(HintType.CardMove, discardTop, discard, dest);
					}
				}
			}

			if (board.boardState.numFlipsSinceLastFoundationMove < SolitaireBoardModel.STUCK_DECK_RESETS)
			{
				if (board.pileDraw.GetCardsCount() > 0)
				{
					return new Hint(HintType.DrawCard, board.pileDraw.GetLastCard(), board.pileDraw, discard);
				}
				if (discard.GetCardsCount() > 0)
				{
					return new Hint(HintType.ResetDeck, null, discard, board.pileDraw);
				}
			}
			foreach (CardPileModel pile in board.pilesTableau)
			{
				if (pile.GetFaceDownCardsCount() > 0)
				{
					return new Hint(HintType.Magic);
				}
			}
			return null;
		}
	}
}
