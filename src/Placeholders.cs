// Placeholders for types that other areas own, holding only what other files use until the owner's
// version lands: GameVersusChannel (versus match), ShopModel (the first commit's ShopModel.cs; here no package);
// for the tracking: StatsManager (single player), MagicManager, FreeMagicCooldown and SoomlaCurrencyAssets
// (the first commit's files of the shops; here nobody provides them and the build's currency is magic).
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

namespace AlraVex
{
	public class StatsManager
	{
		public int GetNumPlayedGames()
		{
			return 0;
		}
	}

	public class MagicManager
	{
		public int GetAvailableMagic()
		{
			return 0;
		}
	}
}

namespace Jalbelio.Currencies.Rewards
{
	public class FreeMagicCooldown
	{
	}
}

public class SoomlaCurrencyAssets
{
	public static readonly SoomlaCurrencyAssets Instance = new SoomlaCurrencyAssets();

	public Jalbelio.Currencies.CurrencyName GetDefaultCurrencyFromThisBuild()
	{
		return Jalbelio.Currencies.CurrencyName.Magic;
	}
}
