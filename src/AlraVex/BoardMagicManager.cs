using System.Collections.Generic;
using Jalbelio.Base;

namespace AlraVex
{
	/// <summary>
	/// Magic on one board: turns up a face-down tableau card and sends it to its foundation, or to
	/// the discard pile when the foundation refuses it. The local player's animated board lets the
	/// magic button play it (WhichCardWillMoveWithMagic); any other board moves at once.
	/// </summary>
	public class BoardMagicManager : MHModel
	{
		protected SolitaireBoardModel board;

		public void AttachToBoard(SolitaireBoardModel board)
		{
			this.board = board;
			AttachListeners();
		}

		public virtual void AttachListeners()
		{
			board.myBus.AddListener<BoardChannel.MagicActionEvent>(this, AtMagicAction);
			board.myBus.Publish(new BoardChannel.MagicStateEvent(CanUseMagic() ? MagicPowerUp.MagicState.Enabled : MagicPowerUp.MagicState.Disabled));
		}

		public virtual void AtMagicAction(BoardChannel.MagicActionEvent actionEv)
		{
			bool canUse = CanUseMagic();
			if (canUse)
			{
				UseMagic();
			}
			if (actionEv.callback != null)
			{
				actionEv.callback(canUse);
			}
		}

		public bool CanUseMagic()
		{
			return board.powerupBlockers == 0 && !board.IsBoardBusyWithAnimation() && GetNextCardForMagic() != null;
		}

		public void UseMagic()
		{
			Card card = GetNextCardForMagic();
			CardPileModel from = board.cardModelToPileModel[card];
			if (board.player != null && board.player.isLocalPlayer && board.moveWithAnimations)
			{
				board.myBus.Publish(new BoardChannel.WhichCardWillMoveWithMagic(card, from, card.Suit));
				return;
			}
			CardPileModel foundation = board.pileFoundations[card.Suit];
			CardPileModel to = board.cardRules.CanAddCards(card, foundation) ? foundation : board.pileDiscard;
			card.TurnFaceUp();
			board.myBus.Publish(new BoardChannel.MoveCardsFromPileToPile(new List<Card> { card }, from, to, BoardChannel.MoveCardSource.MAGIC));
		}

		/// <summary>
		/// A face-down tableau card that its foundation takes, else the one just under the face-up
		/// cards of the pile with most cards face down; null when none is left.
		/// </summary>
		public Card GetNextCardForMagic()
		{
			Card best = null;
			int mostFaceDown = 0;
			foreach (CardPileModel pile in board.pilesTableau)
			{
				int faceDown = pile.GetFaceDownCardsCount();
				foreach (Card card in pile.cards)
				{
					if (card.IsFaceDown() && board.cardRules.CanAddCards(card, board.pileFoundations[card.Suit]))
					{
						return card;
					}
				}
				if (faceDown > mostFaceDown)
				{
					mostFaceDown = faceDown;
					best = pile.cards[faceDown - 1];
				}
			}
			return best;
		}
	}
}
