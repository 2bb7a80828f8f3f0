using Jalbelio.Base;
using UnityEngine.UI;

namespace AlraVex
{
	/// <summary>
	/// A board's score in its Text, from the board's score updates: the board it is attached to, or
	/// the board whose score view is attached to a player under this object's name (the round's).
	/// </summary>
	public class ScoreView : MHBehaviour
	{
		SolitaireBoardModel board;

		void Start()
		{
			base.Start();
			eventBus.AddListener<SolitaireChannel.AttachedScoreViewToPlayer>(this, e =>
			{
				if (e.textViewName == name)
				{
					AttachToBoardBus(e.board);
				}
			});
		}

		public void AttachToBoardBus(SolitaireBoardModel board)
		{
			this.board = board;
			Text text = GetComponentInChildren<Text>();
			text.text = board.player.gameData.GetPlayerScore().ToString();
			board.myBus.AddListener<BoardChannel.ScoreUpdateEvent>(this, e => text.text = e.score.ToString());
		}

		void OnDestroy()
		{
			eventBus.RemoveAllListeners(this);
			if (board != null)
			{
				board.myBus.RemoveAllListeners(this);
			}
		}
	}
}
