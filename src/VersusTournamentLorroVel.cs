using System;
using Jalbelio.Events;
using Jalbelio.Framework.FTUE;

/// <summary>
/// The tournament game of the versus build: its tournaments are played as versus matches.
/// </summary>
[Serializable]
public class VersusTournamentLorroVel : TournamentLorroVel
{
	Jalbelio.VersusSolitaire.VersusTournamentManager versusTournamentManager;

	public override void AtStartApp()
	{
		versusTournamentManager = new Jalbelio.VersusSolitaire.VersusTournamentManager();
		EventBus.Instance.Publish(new StickyChannel.ProviderRequestAsync<IFtueStorage>(new FtueStorageDefaultMobile()));
	}
}
