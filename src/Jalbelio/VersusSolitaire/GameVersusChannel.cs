using System.Collections.Generic;
using AlraVex;
using Jalbelio.Events;

namespace Jalbelio.VersusSolitaire
{
	public class GameVersusChannel : GameEvent
	{
		public string channelName = "GameVersusChannel";

		/// <summary>
		/// The versus match starts: the bottom board's player first.
		/// </summary>
		public class StartGame : GameVersusChannel
		{
			public Player player1;
			public Player player2;

			public StartGame(Player player1, Player player2)
			{
				this.player1 = player1;
				this.player2 = player2;
			}
		}

		/// <summary>
		/// Both players have confirmed the pre-game ribbon.
		/// </summary>
		public class PlayersReady : GameVersusChannel {}

		/// <summary>
		/// A score changed; sent on every board's bus with the match's players.
		/// </summary>
		public class RelativeScore : GameVersusChannel
		{
			public List<Player> players;

			public RelativeScore(List<Player> players)
			{
				this.players = players;
			}
		}
	}
}
