// Placeholders for types that other areas own, holding only what the board's files use, so the
// board builds on its own. Each goes when its owner's version lands: MHIAP and Jalbelio.Currencies
// (currencies and shops), Opponents and OpponentsDBHelper (local opponents database), UserManager
// (the first commit's AlraVex/UserManager.cs), GameVersusChannel (versus match).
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

public class Opponents
{
	public string Name;
	public int Country;
	public string FacebookId;
	public int UseCount;
	public int HasAvatar;
	public int Gender;
	public int Bundle;
}

public static class OpponentsDBHelper
{
	public static string TryToGetFirstName(string name)
	{
		return name;
	}
}
