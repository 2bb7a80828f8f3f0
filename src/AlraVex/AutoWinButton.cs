using System.Collections;
using System.Linq;
using Jalbelio.Base;
using UnityEngine;
using UnityEngine.UI;

namespace AlraVex
{
	/// <summary>
	/// Shown while no tableau card is face down. Its Button tells AutoWin and plays the board to
	/// its end (on the board view, as the button hides): each step sends a card that a foundation
	/// takes, else draws.
	/// </summary>
	public class AutoWinButton : MHBehaviour
	{
		public float stepSeconds = 0.1f;

		SolitaireBoardModel board;

		public void AttachToBoard(SolitaireBoardModel board, SolitaireBoardViewModel boardView)
		{
			this.board = board;
			board.myBus.AddListener<BoardChannel.CheckFaceDownCards>(this, e => gameObject.SetActive(!e.hasFaceDownCards));
			GetComponent<Button>().onClick.AddListener(() =>
			{
				gameObject.SetActive(false);
				board.myBus.Publish(new BoardChannel.AutoWin());
				boardView.StartCoroutine(PlayToTheEnd());
			});
		}

		IEnumerator PlayToTheEnd()
		{
			while (!board.finished)
			{
				if (!board.IsBoardBusyWithAnimation())
				{
					Card card = board.pilesTableau.Select(p => p.GetLastCard()).Prepend(board.pileDiscard.GetLastCard())
						.FirstOrDefault(c => c != null && board.cardRules.CanAddCards(c, board.pileFoundations[c.Suit]));
					if (card == null)
					{
						board.Draw(BoardChannel.MoveCardSource.AUTO_END);
					}
					else
					{
						board.SendCardToBestPile(card, BoardChannel.MoveCardSource.AUTO_END);
					}
				}
				yield return new WaitForSeconds(stepSeconds);
			}
		}

		void OnDestroy()
		{
			if (board != null)
			{
				board.myBus.RemoveAllListeners(this);
			}
		}
	}
}
