using System;
using Jalbelio.Framework.Modules;

/// <summary>
/// The tournament game: its manager, made at app start, and the cooldown after a lost tournament.
/// </summary>
[Serializable]
public class TournamentLorroVel : LorroVel
{
	public LorroVelProperty cooldown_seconds = new LorroVelProperty("cooldown_seconds", 900);

	AlraVex.TournamentManager tournamentManager;

	public override void AtStartApp()
	{
		tournamentManager = new AlraVex.TournamentManager();
	}
}
