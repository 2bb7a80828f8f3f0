// Placeholders for types that other areas own, holding only what the board's files use, so the
// board builds on its own. Each goes when its owner's version lands: MHIAP and Jalbelio.Currencies
// (currencies and shops), Opponents and OpponentsDBHelper (local opponents database), UserManager
// (the first commit's AlraVex/UserManager.cs), GameVersusChannel (versus match), CardViewModel and
// CardPileViewModel (board views).
using System;
using AlraVex;

namespace MHIAP
{
	public enum PayingStatus
	{
		nonPayer,
		regular,
		dolphin,
		any
	}

	public enum ShopType
	{
		defaultShop,
		zeroMagic,
		welcomeShop,
		narrowLoss,
		sale,
		upsell
	}
}

namespace Jalbelio.Currencies
{
	public enum CurrencyUpdateSource
	{
		StartingAmount,
		InGame
	}

	public class Currency
	{
		public class Magic : Currency
		{
		}
	}

	public class CurrenciesChannel : Jalbelio.Events.GameEvent
	{
		public delegate void UserHasCurrency(bool has);

		public class UpdateCurrencyQuantity<T> : CurrenciesChannel
		{
			public int quantity;
			public CurrencyUpdateSource source;

			public UpdateCurrencyQuantity(int quantity, CurrencyUpdateSource source)
			{
				this.quantity = quantity;
				this.source = source;
			}
		}

		public class CheckAvailableCurrency<T> : CurrenciesChannel
		{
			public UserHasCurrency callback;

			public CheckAvailableCurrency(UserHasCurrency callback)
			{
				this.callback = callback;
			}
		}
	}
}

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

namespace AlraVex
{
	public class UserManager
	{
		public Player userPlayer;
	}

	public class CardViewModel : UnityEngine.MonoBehaviour
	{
	}

	public class CardPileViewModel : UnityEngine.MonoBehaviour
	{
	}
}
