using System.Collections.Generic;
using Jalbelio.Base;

namespace AlraVex
{
	public enum TournamentType
	{
		TOURNAMENT,
		PRACTICE
	}

	/// <summary>
	/// A tournament as the screens and tracking see it; rounds count from 1.
	/// </summary>
	public interface ITournament
	{
		int GetRoundNumber();
		TournamentType GetTournamentType();
		bool IsFinishedWithFinalePlayed();
	}

	/// <summary>
	/// The user against one computer opponent per round, each round dealt from a new shuffle. A win
	/// goes on to the next round and a win of the last one (the finale) finishes the tournament; a
	/// loss ends it; a draw is played again. The practice game is a single round that any result ends.
	/// </summary>
	public class Tournament : MHModel, ITournament
	{
		public const int ROUNDS = 3;

		readonly TournamentType type;
		readonly Player user;
		readonly List<Player> opponents;
		int roundNumber = 1;
		bool finishedWithFinale;
		bool over;
		ShuffleModel shuffleModel = new ShuffleModel();

		public Tournament(TournamentType type, Player user, List<Player> opponents)
		{
			this.type = type;
			this.user = user;
			this.opponents = opponents;
		}

		public int GetRoundNumber()
		{
			return roundNumber;
		}

		public TournamentType GetTournamentType()
		{
			return type;
		}

		public bool IsFinishedWithFinalePlayed()
		{
			return finishedWithFinale;
		}

		public bool IsOver()
		{
			return over;
		}

		public Player GetUser()
		{
			return user;
		}

		public Player GetOpponent()
		{
			return opponents[roundNumber - 1];
		}

		public ShuffleModel GetShuffleModel()
		{
			return shuffleModel;
		}

		/// <summary>
		/// The round's players, the user first, each with a fresh game.
		/// </summary>
		public List<Player> GetRoundPlayers()
		{
			List<Player> players = new List<Player> { user, GetOpponent() };
			foreach (Player player in players)
			{
				player.gameData = new PlayerGameData(player);
			}
			return players;
		}

		public void SetRoundResult(IEndGameResult result)
		{
			shuffleModel = new ShuffleModel();
			if (type == TournamentType.PRACTICE || result.IsAnyLose())
			{
				over = true;
			}
			else if (result.IsAnyWin())
			{
				if (roundNumber == opponents.Count)
				{
					finishedWithFinale = over = true;
				}
				else
				{
					roundNumber++;
				}
			}
		}
	}
}
