// Placeholders for types that other areas own, holding only what other files use until the owner's
// version lands: GameVersusChannel (versus match).
using System;
using AlraVex;

namespace Jalbelio.VersusSolitaire
{
	public class GameVersusChannel : Jalbelio.Events.GameEvent
	{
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
	}
}
