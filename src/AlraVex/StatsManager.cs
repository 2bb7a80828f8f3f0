using Jalbelio.Base;
using Jalbelio.Events;
using static Jalbelio.Events.PrivateChannel;

namespace AlraVex
{
	/// <summary>
	/// The user's game statistics, kept in prefs: the games played and the tournaments won and
	/// played. Each change is told on myBus as a PropertyUpdate ("numPlayedGames", "tourney_wins",
	/// "tournaments_played") and to the debug menu's info rows. Announced as the sticky provider of
	/// StatsManager.
	/// </summary>
	public class StatsManager : MHModel
	{
		const string PLAYED_GAMES_KEY = "ppKeyStatsPlayedGames";
		const string TOURNAMENT_WINS_KEY = "ppKeyStatsTournamentWins";
		const string TOURNAMENTS_PLAYED_KEY = "ppKeyStatsTournamentsPlayed";

		public IEventBus myBus = EventBus.BusFactory();

		Game gameUnderWay;

		public StatsManager()
		{
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<Game>>(this, e => gameUnderWay = e.instance);
			eventBus.AddListener<GameChannel.TheGameHasFinished>(this, AtTheGameHasFinished);
			eventBus.AddListener<TournamentChannel.TournamentEnded>(this, e =>
			{
				if (e.userWon)
				{
					Increase(TOURNAMENT_WINS_KEY, "tourney_wins", new DebugChannel.TournamentWins());
				}
				Increase(TOURNAMENTS_PLAYED_KEY, "tournaments_played", new DebugChannel.TournamentsPlayed());
			});
			eventBus.Publish(new DebugChannel.NumPlayedGames { value = GetNumPlayedGames() });
			eventBus.Publish(new DebugChannel.TournamentWins { value = GetTournamentWins() });
			eventBus.Publish(new DebugChannel.TournamentsPlayed { value = MHPlayerPrefs.GetPref(PrefType.INT, TOURNAMENTS_PLAYED_KEY, 0) });
			eventBus.Publish(new StickyChannel.ProviderRequestAsync<StatsManager>(this));
		}

		/// <summary>
		/// The finished games and the round's game while it is played, so that the first game is
		/// number 1 from the moment its round opens.
		/// </summary>
		public int GetNumPlayedGames()
		{
			return (int)MHPlayerPrefs.GetPref(PrefType.INT, PLAYED_GAMES_KEY, 0) + (gameUnderWay != null ? 1 : 0);
		}

		public int GetTournamentWins()
		{
			return (int)MHPlayerPrefs.GetPref(PrefType.INT, TOURNAMENT_WINS_KEY, 0);
		}

		protected virtual void AtTheGameHasFinished(GameChannel.TheGameHasFinished e)
		{
			gameUnderWay = null;
			Increase(PLAYED_GAMES_KEY, "numPlayedGames", new DebugChannel.NumPlayedGames());
		}

		void Increase(string key, string name, DebugChannel.InfoValue info)
		{
			int old = (int)MHPlayerPrefs.GetPref(PrefType.INT, key, 0);
			MHPlayerPrefs.SetPref(PrefType.INT, key, old + 1);
			myBus.Publish(new PropertyUpdate<int> { oldValue = old, newValue = old + 1, name = name });
			info.value = old + 1;
			eventBus.Publish(info);
		}
	}
}
