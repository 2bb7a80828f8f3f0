using Jalbelio.Base;
using UnityEngine.UI;

namespace AlraVex
{
	/// <summary>
	/// A board's score in its Text, from the board's score updates.
	/// </summary>
	public class ScoreView : MHBehaviour
	{
		SolitaireBoardModel board;

		public void AttachToBoardBus(SolitaireBoardModel board)
		{
			this.board = board;
			Text text = GetComponentInChildren<Text>();
			text.text = board.player.gameData.GetPlayerScore().ToString();
			board.myBus.AddListener<BoardChannel.ScoreUpdateEvent>(this, e => text.text = e.score.ToString());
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
