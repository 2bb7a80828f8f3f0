using System;

/// <summary>
/// The tournament game of the versus build: its tournaments are played as versus matches.
/// </summary>
[Serializable]
public class VersusTournamentLorroVel : TournamentLorroVel
{
	Jalbelio.VersusSolitaire.VersusTournamentManager versusTournamentManager;

	protected override void CreateManagers()
	{
		versusTournamentManager = new Jalbelio.VersusSolitaire.VersusTournamentManager();
	}
}
