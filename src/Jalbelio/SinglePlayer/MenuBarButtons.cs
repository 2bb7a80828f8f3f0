using AlraVex;
using Jalbelio.Base;
using UnityEngine.UI;

namespace Jalbelio.SinglePlayer
{
	/// <summary>
	/// The menu bar's new game: once attached to the board, its Button deals a new game.
	/// </summary>
	public class SinglePlayerNewGameButton : MHBehaviour
	{
		protected virtual bool isRedeal
		{
			get { return false; }
		}

		public void AttachToBoard(SolitaireBoardModel board)
		{
			GetComponent<Button>().onClick.AddListener(() => eventBus.Publish(new GameChannel.NewGameSinglePlayerPressed(isRedeal)));
		}
	}

	/// <summary>
	/// The menu bar's replay: deals the same game again.
	/// </summary>
	public class ReplayButton : SinglePlayerNewGameButton
	{
		protected override bool isRedeal
		{
			get { return true; }
		}
	}

	/// <summary>
	/// The time played on the board, "m:ss", in its Text.
	/// </summary>
	public class BoardTimerViewModel : MHBehaviour
	{
		PlayerGameData gameData;
		Text text;
		int shownSeconds = -1;

		public void AttachToBoard(SolitaireBoardModel board)
		{
			gameData = board.player.gameData;
			text = GetComponentInChildren<Text>();
		}

		void Update()
		{
			if (gameData != null)
			{
				int seconds = gameData.boardTimer == null ? 0 : gameData.boardTimer.GetTimerInSeconds();
				if (seconds != shownSeconds)
				{
					shownSeconds = seconds;
					text.text = SinglePlayerStatsManager.SecondsToNiceTime(seconds);
				}
			}
		}
	}
}
