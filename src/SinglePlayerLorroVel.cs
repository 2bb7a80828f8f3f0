using System;
using Jalbelio.Framework.Modules;
using Jalbelio.SinglePlayer;

/// <summary>
/// The single-player game: its statistics and its manager, made at app start.
/// </summary>
[Serializable]
public class SinglePlayerLorroVel : LorroVel
{
	SinglePlayerStatsManager statsManager;
	SinglePlayerTournamentManager tournamentManager;

	public override void AtStartApp()
	{
		statsManager = new SinglePlayerStatsManager();
		tournamentManager = new SinglePlayerTournamentManager();
	}
}
