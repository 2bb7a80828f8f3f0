using AlraVex;
using Jalbelio.Base;
using UnityEngine.UI;

namespace Jalbelio.VersusSolitaire
{
	/// <summary>
	/// The post-game ribbon (PostGameRibbon/PostGameRibbon): the match's result for the bottom
	/// board's player and both players' scores, worked out again once the last moves have scored.
	/// </summary>
	public class VersusResultRibbonVM : MHBehaviour
	{
		public Text resultText;
		public Text bottomScore;
		public Text topScore;
		public EndGameResult result;

		void Start()
		{
			base.Start();
			if (result == null)
			{
				return;
			}
			result = new EndGameResult(result.GetPlayers(), result.GetWasFullTimeElapsed());
			resultText.text = Language.Get("RESULT_" + result.GetResult().ToString().ToUpper());
			bottomScore.text = result.GetPlayers()[0].gameData.GetPlayerScore().ToString();
			topScore.text = result.GetPlayers()[1].gameData.GetPlayerScore().ToString();
		}
	}
}
