/*
 * In debug builds, registers debug actions for coins and the daily cooldown; in other builds the
 * GameObject is disabled at Start. It takes the CoinManager from a sticky provider request on the
 * global EventBus. It then publishes AddDebugFunction events whose callbacks change the coin
 * quantity, open the shop screen, or move the daily cooldown's last claim. The cooldown actions
 * read the stored manager only when they run, so the provider must have answered by then.
 */
using UnityEngine;
using Jalbelio.Events;
using Jalbelio.Currencies;
using Jalbelio.Base;
using Jalbelio.Coins;
using Jalbelio.Navigation;
using AlraVex;
using static AlraVex.MHNavigationChannel;

public class DebugCoins:MHBehaviour
{
	CoinManager coins;
	
	private void Start()
	{
		base.Start();
		
		// Outside debug builds the object deactivates and returns before any listener or debug
		// function is added.
		if(!Debug.isDebugBuild)
		{
			gameObject.SetActive(false);
			return;
		}
		
		EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<CoinManager>>(this,ev => 
		{
			coins = ev.instance;

		});
		
		AddDebug();
	}

	protected void AddDebug()
	{
		// Clearing sends a fixed -10000000 update instead of reading the balance, so it does not
		// need the stored manager.
		eventBus.Publish(new DebugChannel.AddDebugFunction()
		{
			name = "Clear coins",
			function = () => eventBus.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Coins>(-10000000,CurrencyUpdateSource.Debug))
		});
		
		eventBus.Publish(new DebugChannel.AddDebugFunction()
		{
			name = "Coins +10",
			function = () => eventBus.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Coins>(10,CurrencyUpdateSource.Debug))
		});
		
		eventBus.Publish(new DebugChannel.AddDebugFunction()
		{
			name = "Shop-default",
			function = () => EventBus.Instance.Publish(
				new NavigationChannel.Open(new MagicShopMetaScreen())
			)
		});
	
		// The arguments line up with the labels in units of 3600: 18000, 39600 and 64800 are 5, 11
		// and 18 times 3600, and 14340 is 4 × 3600 minus 60.
		eventBus.Publish(new DebugChannel.AddDebugFunction()
		{
			name = "Daily reset in 1 min",
			function = () => coins.GetDailyCooldown().SetLastClaim(14340)
		});
	
		eventBus.Publish(new DebugChannel.AddDebugFunction()
		{
			name = "Daily reset -5h",
			function = () => coins.GetDailyCooldown().SetLastClaim(18000)
		});
		
		eventBus.Publish(new DebugChannel.AddDebugFunction()
		{
			name = "Daily reset -11h",
			function = () => coins.GetDailyCooldown().SetLastClaim(39600)
		});	
		
		eventBus.Publish(new DebugChannel.AddDebugFunction()
		{
			name = "Daily reset -18h",
			function = () => coins.GetDailyCooldown().SetLastClaim(64800)
		});
	}
}
