using System;
using Jalbelio.Events;
using Jalbelio.Framework.FTUE;
using Jalbelio.Framework.Modules;

/// <summary>
/// The tournament game: its statistics, its manager and the FTUE's progress, made at app start, and
/// the cooldown after a lost tournament.
/// </summary>
[Serializable]
public class TournamentLorroVel : LorroVel
{
	public LorroVelProperty cooldown_seconds = new LorroVelProperty("cooldown_seconds", 900);

	AlraVex.StatsManager statsManager;
	AlraVex.TournamentManager tournamentManager;

	public override void AtStartApp()
	{
		CreateManagers();
		EventBus.Instance.Publish(new StickyChannel.ProviderRequestAsync<IFtueStorage>(new FtueStorageDefaultMobile()));
	}

	/// <summary>
	/// The statistics and the tournament manager, made before the FTUE storage is announced.
	/// </summary>
	protected virtual void CreateManagers()
	{
		statsManager = new AlraVex.StatsManager();
		tournamentManager = new AlraVex.TournamentManager();
	}
}
