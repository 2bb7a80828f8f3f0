using AlraVex;

namespace Jalbelio.SinglePlayer
{
	/// <summary>
	/// The statistics with the single-player records, kept in prefs: the best score and the best time
	/// (seconds; 0 while there is none) of the won games. A beaten record is told as
	/// NewHighscoreScore or NewHighscoreTime.
	/// </summary>
	public class SinglePlayerStatsManager : StatsManager
	{
		const string BEST_SCORE_KEY = "ppKeyStatsBestScore";
		const string BEST_TIME_KEY = "ppKeyStatsBestTime";

		public int bestScore = (int)MHPlayerPrefs.GetPref(PrefType.INT, BEST_SCORE_KEY, 0);
		public int bestTime = (int)MHPlayerPrefs.GetPref(PrefType.INT, BEST_TIME_KEY, 0);

		/// <summary>
		/// "m:ss", e.g. 125 gives "2:05".
		/// </summary>
		public static string SecondsToNiceTime(int seconds)
		{
			return (seconds / 60) + ":" + (seconds % 60).ToString("00");
		}

		protected override void AtTheGameHasFinished(GameChannel.TheGameHasFinished e)
		{
			base.AtTheGameHasFinished(e);
			EndGameResultSinglePlayer result = e.gameResult as EndGameResultSinglePlayer;
			if (result == null || !result.IsAnyWin())
			{
				return;
			}
			if (result.GetLocalUserScore() > bestScore)
			{
				bestScore = result.GetLocalUserScore();
				MHPlayerPrefs.SetPref(PrefType.INT, BEST_SCORE_KEY, bestScore);
				eventBus.Publish(new GameChannel.NewHighscoreScore());
			}
			if (bestTime == 0 || result.GetSecondsPlayed() < bestTime)
			{
				bestTime = result.GetSecondsPlayed();
				MHPlayerPrefs.SetPref(PrefType.INT, BEST_TIME_KEY, bestTime);
				eventBus.Publish(new GameChannel.NewHighscoreTime());
			}
		}
	}
}
