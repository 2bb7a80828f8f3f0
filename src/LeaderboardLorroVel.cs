using System;

/// <summary>
/// The weekly leaderboard module: starts the LeaderboardManager at app start.
/// </summary>
[Serializable]
public class LeaderboardLorroVel : LorroVel
{
	public Jalbelio.Leaderboard.LeaderboardManager leaderboardManager;

	public override void AtStartApp()
	{
		leaderboardManager = new Jalbelio.Leaderboard.LeaderboardManager();
	}
}
