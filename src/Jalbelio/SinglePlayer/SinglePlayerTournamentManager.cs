using AlraVex;
using Jalbelio.Events;

namespace Jalbelio.SinglePlayer
{
	/// <summary>
	/// The single-player game, one round after another: the deal (a new one at each new game, the same
	/// one at a redeal), its start and its end. A game abandoned for a new one stops without a result;
	/// a finished board ends it with its bonuses and an EndGameResultSinglePlayer. Announced as the
	/// sticky provider of BaseTournamentManager.
	/// </summary>
	public class SinglePlayerTournamentManager : BaseTournamentManager
	{
		SinglePlayerStatsManager stats;
		ShuffleModel shuffle = new ShuffleModel();
		int roundsPlayed;
		bool playing;

		public SinglePlayerTournamentManager()
		{
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<StatsManager>>(this, e => stats = e.instance as SinglePlayerStatsManager);
			eventBus.AddListener<GameChannel.StartGame>(this, AtStartGame);
			eventBus.AddListener<GameChannel.NewGameSinglePlayerPressed>(this, AtNewGame);
			Announce();
		}

		/// <summary>
		/// The shuffle value of the game to deal.
		/// </summary>
		public int GetShuffle()
		{
			return shuffle.GetValue();
		}

		void AtStartGame(GameChannel.StartGame e)
		{
			playing = true;
			eventBus.Publish(new NavigationChannelTournament.TournamentRoundStart());
			e.endGameBus.AddListener<BoardChannel.UserFinishedGame>(this, f => FinishGame(f.user));
		}

		void AtNewGame(GameChannel.NewGameSinglePlayerPressed e)
		{
			if (!e.isRedeal)
			{
				shuffle = new ShuffleModel();
			}
			if (playing)
			{
				playing = false;
				eventBus.Publish(new GameChannel.BeforeStopGame());
				eventBus.Publish(new GameChannel.StopGame());
			}
		}

		void FinishGame(Player user)
		{
			playing = false;
			(user.managers.scoreManager as PlayerScoreSinglePlayer).AddBonuses(user.gameData.boardTimer.GetTimerInSeconds());
			EndGameResultSinglePlayer result = new EndGameResultSinglePlayer(user, stats.bestScore, stats.bestTime);
			eventBus.Publish(new GameChannel.BeforeStopGame());
			eventBus.Publish(new GameChannel.StopGame());
			eventBus.Publish(new GameChannel.TheGameHasFinished(result));
		}

		protected override void AtTheGameHasFinished(GameChannel.TheGameHasFinished e)
		{
			base.AtTheGameHasFinished(e);
			roundsPlayed++;
			eventBus.Publish(new NavigationChannelTournament.TournamentRoundEnd(null, gameResult, roundsPlayed));
		}
	}
}
