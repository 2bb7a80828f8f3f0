using AlraVex;
using Jalbelio.Base;
using UnityEngine.UI;

namespace Jalbelio.VersusSolitaire
{
	/// <summary>
	/// A board's share of the match's points: the bar is filled by the board's player's score over
	/// all the players' scores (half when nobody has scored).
	/// </summary>
	public class ScoreProgressBarVM : MHBehaviour
	{
		public Image bar;
		Player player;

		public void AttachToBoard(SolitaireBoardModel board)
		{
			player = board.player;
			bar.fillAmount = 0.5f;
			board.myBus.AddListener<GameVersusChannel.RelativeScore>(this, AtRelativeScore);
		}

		void AtRelativeScore(GameVersusChannel.RelativeScore e)
		{
			int total = 0;
			e.players.ForEach(p => total += p.gameData.GetPlayerScore());
			bar.fillAmount = total == 0 ? 0.5f : (float)player.gameData.GetPlayerScore() / total;
		}
	}
}
