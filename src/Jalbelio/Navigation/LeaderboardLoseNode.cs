using Jalbelio.Leaderboard;

namespace Jalbelio.Navigation
{
	/// <summary>
	/// The weekly ranks after a lost tournament or at the main menu: shown when the user has a row
	/// in them, or when opened with true.
	/// </summary>
	public class LeaderboardLoseNode : LeaderboardWinNode
	{
		public override bool IsValid(object args)
		{
			LeaderboardRanksServerData ranks = ldb == null ? null : ldb.GetLatestRank(LeaderboardTypes.Types.GLOBAL_WEEKLY);
			return true.Equals(args) || ranks != null && ranks.UserIsInLeaderboard();
		}
	}
}
