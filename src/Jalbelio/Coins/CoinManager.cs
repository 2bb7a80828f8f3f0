using System;
using Jalbelio.Base;
using Jalbelio.Currencies;
using Jalbelio.Currencies.Rewards;
using Jalbelio.Events;

namespace Jalbelio.Coins
{
	/// <summary>
	/// Keeps the coin balance in player prefs, as MagicManager keeps magic; -1 there means no
	/// balance has been stored yet, so the first read seeds the starting quantity.
	/// </summary>
	public class CoinManager : MHModel
	{
		private const string coinsQuantityKey = "ppKeyCoinsQuantity";

		private FreeCoinsCooldown cooldown;

		private int startingCoinsQuantity;

		public CoinManager()
		{
			startingCoinsQuantity = GetLorroVel<CoinsLorroVel>().install_quantity.AsInt;

			EventBus.Instance.AddListener<CurrenciesChannel.UpdateCurrencyQuantity<Currency.Coins>>(this, AtUpdateCoins);

			EventBus.Instance.Publish(new StickyChannel.ProviderRequestAsync<CoinManager>(this));
		}

		/// <summary>
		/// The balance changes before the callback runs, so the callback sees the new total.
		/// </summary>
		private void AtUpdateCoins(CurrenciesChannel.UpdateCurrencyQuantity<Currency.Coins> e)
		{
			int oldQuantity = GetAvailableCoins();
			int newQuantity = Math.Max(0, oldQuantity + e.quantity);
			MHPlayerPrefs.SetPref(PrefType.INT, coinsQuantityKey, newQuantity);

			EventBus.Instance.Publish(new CurrenciesChannel.CurrencyQuantityHasBeenUpdated<Currency.Coins>(oldQuantity, newQuantity, e.source));
			if (e.callback != null)
			{
				e.callback(newQuantity);
			}
		}

		public FreeCoinsCooldown GetDailyCooldown()
		{
			if (cooldown == null)
			{
				cooldown = new FreeCoinsCooldown();
			}
			return cooldown;
		}

		public int GetAvailableCoins()
		{
			int coinsQuantity = (int)MHPlayerPrefs.GetPref(PrefType.INT, coinsQuantityKey, -1);
			if (coinsQuantity == -1)
			{
				coinsQuantity = Math.Max(0, startingCoinsQuantity);
				MHPlayerPrefs.SetPref(PrefType.INT, coinsQuantityKey, coinsQuantity);
				EventBus.Instance.Publish(new CurrenciesChannel.CurrencyQuantityHasBeenUpdated<Currency.Coins>(0, coinsQuantity, CurrencyUpdateSource.StartingAmount));
			}
			return coinsQuantity;
		}
	}
}
