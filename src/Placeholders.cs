// Placeholders for types that other areas own, holding only what other files use until the owner's
// version lands: GameVersusChannel (versus match), Opponents and OpponentsDBHelper (the opponents'
// data), ShopModel (the first commit's ShopModel.cs; here no package).
using System;
using System.Collections.Generic;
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

public class ShopModel
{
	public ShopModel(MHIAP.ShopType type, MHIAP.OfferType offerType, MHIAP.PayingStatus status)
	{
	}

	public List<MHIAP.CurrencyPackage> GetPackages()
	{
		return new List<MHIAP.CurrencyPackage>();
	}
}
