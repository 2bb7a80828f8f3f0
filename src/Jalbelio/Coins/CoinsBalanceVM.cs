/*
 * Shows the coin balance in two text fields and switches between a timer panel and a no-timer
 * panel for the daily free-coins cooldown. AttachListenersAndGetAmount subscribes to the global
 * EventBus. The CoinManager provider callback stores the manager, hooks the cooldown timer's step
 * and status events, and sets the first amount and panel. Later, currency updates, pack receipts
 * and daily claims adjust the text or the panel. OnDestroy unhooks the timer and the bus
 * listeners.
 */
using UnityEngine;
using Jalbelio.Currencies;
using UnityEngine.UI;
using Jalbelio.Events;
using Jalbelio.Timers;
using AlraVex;

namespace Jalbelio.Coins
{
	public class CoinsBalanceVM:MagicBalanceVM
	{
		CoinManager coinManager;

		public Text secondAmount;
		public GameObject timerSlide;
		public GameObject noTimerSlide;
		public Text timerText;

		public bool forceNoTimer;

		protected override void AttachListenersAndGetAmount()
		{		
			// AtCoinQuantityUpdate dereferences coinManager, so coin updates that arrive before
			// this callback has run have no manager to read.
			EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<CoinManager>>(this,e => 
			{
				coinManager = e.instance;
			
				// Timer listeners are removed in OnDestroy once coinManager has been set by this
				// callback.
				coinManager.GetDailyCooldown().GetTimer().StepChanged.AddListener(AtCountdownTick);
				coinManager.GetDailyCooldown().GetTimer().StatusChanged.AddListener(AtCountdownStatusChanged);

				currentAmount = coinManager.GetAvailableCoins();
				amount.text = currentAmount.ToString();
				secondAmount.text = currentAmount.ToString();
			
				// With forceNoTimer the no-timer panel is always chosen; otherwise the timer shows
				// while the cooldown's quantity is 0.
				if(!forceNoTimer)
				{
					ChangeState(coinManager.GetDailyCooldown().GetQuantity() == 0);
				}else
				{
					ChangeState(false);
				}
			});
			
			EventBus.Instance.AddListener<CurrenciesChannel.UpdateCurrencyQuantity<Currency.Coins>>(this,AtCoinQuantityUpdate);
			EventBus.Instance.AddListener<ShopChannel.CurrencyPackReceived<Jalbelio.Currencies.Currency.Coins>>(this,AtCoinPackReceived);
			EventBus.Instance.AddListener<ShopChannel.CurrencyPackReceived<Jalbelio.Currencies.Currency.Magic>>(this,AtMagicPackReceived);
			EventBus.Instance.AddListener<CurrenciesChannel.RewardWasClaimed<Rewards.FreeCoinsCooldown>>(this,AtDailyFreeClaimed);
		}

		protected override void AnimationForIconsFinished()
		{
			// An inactive object publishes no CurrencyAnimationFinished event and runs no
			// fake-purchase update.
			if(!gameObject.activeSelf)return;
		
			if(isFromDailyFree)
			{
				EventBus.Instance.Publish(
					new ShopChannel.CurrencyAnimationFinished<Currency.Coins>(!isFromDailyFree)
				);
			}else
			{
				EventBus.Instance.Publish(
					new ShopChannel.CurrencyAnimationFinished<Currency.Coins>(!isFromDailyFree)
				);
			}
			
			// In debug builds with fakePurchaseTest, each finished animation feeds a 200-coin
			// debug update back through AtCoinQuantityUpdate, which in that mode also uses 200 as
			// the target total.
			if(fakePurchaseTest && Debug.isDebugBuild) AtCoinQuantityUpdate(
				new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Coins>(200,CurrencyUpdateSource.Debug)
			);
			
		}	
		
		protected void AtCoinQuantityUpdate(CurrenciesChannel.UpdateCurrencyQuantity<Currency.Coins> updateEv)
		{			
			// Positive updates pass the delta and the manager's total to AddToQuantityText as a
			// coroutine, which Unity can only start on an active object, so inactive objects set
			// the text directly. Zero or negative updates also refresh currentAmount immediately.
			if(updateEv.quantity > 0)
			{
				if(gameObject.activeSelf)
				{
					StartCoroutine(
						AddToQuantityText(updateEv.quantity,((fakePurchaseTest)?200:coinManager.GetAvailableCoins()))
					);
				}else
				{
					amount.text = coinManager.GetAvailableCoins().ToString();
					secondAmount.text = coinManager.GetAvailableCoins().ToString();
				}
			}else
			{
				currentAmount = coinManager.GetAvailableCoins();
				amount.text = currentAmount.ToString();
				secondAmount.text = currentAmount.ToString();
			}		
		}
		
		protected void AtCoinPackReceived(ShopChannel.CurrencyPackReceived<Currency.Coins> e)
		{
			// isFromDailyFree is read later by AnimationForIconsFinished to build its
			// CurrencyAnimationFinished event.
			startPosition = e.packPosition;
			isFromDailyFree = e.withDailyFree;
		}

		public void ChangeState(bool showTimer)
		{
			timerSlide.SetActive(showTimer);
			noTimerSlide.SetActive(!showTimer);
		}

		protected void AtCountdownTick(SmarterCountdown counter)
		{
			// Times of 3600 or more use the h:M:S format, e.g. 3700 gets an hour field, while 3599
			// uses m:S.
			if(counter.GetCurrentTime() >= 60*60)
			{
				timerText.text = counter.GetCurrentStepAsClock("h:M:S");
			}else
			{
				timerText.text = counter.GetCurrentStepAsClock("m:S");
			}		
		}
		
		protected void AtCountdownStatusChanged(SmarterCountdown.Status newStatus)
		{
			// Only Finished hides the timer; other statuses leave both panels as they are.
			if(newStatus == SmarterCountdown.Status.Finished)
			{
				ChangeState(false);
			}
		}
		
		void AtDailyFreeClaimed(CurrenciesChannel.RewardWasClaimed<Rewards.FreeCoinsCooldown> e)
		{
			// After a claim the timer panel is shown, unless forceNoTimer keeps the no-timer
			// panel.
			if(!forceNoTimer)
			{
				ChangeState(true);
			}
		}

		/// <summary>
		/// The timer listeners are there only once the CoinManager provider answered.
		/// </summary>
		void OnDestroy()
		{
			if (coinManager != null)
			{
				coinManager.GetDailyCooldown().GetTimer().StepChanged.RemoveListener(AtCountdownTick);
				coinManager.GetDailyCooldown().GetTimer().StatusChanged.RemoveListener(AtCountdownStatusChanged);
			}
			RemoveListeners();
		}
	}
}
