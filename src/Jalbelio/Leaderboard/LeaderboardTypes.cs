namespace Jalbelio.Leaderboard
{
	/// <summary>
	/// The leaderboards the server keeps; the lower-case name is the server's type parameter.
	/// </summary>
	public static class LeaderboardTypes
	{
		public enum Types
		{
			NONE,
			GLOBAL_WEEKLY
		}

		/// <summary>
		/// Resetable boards start over each week and carry the week's version and last week's result.
		/// </summary>
		public static bool isResetable(Types type)
		{
			return type == Types.GLOBAL_WEEKLY;
		}
	}
}
