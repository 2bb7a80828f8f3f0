/*
 * Shows a daily free coins package in one of two states. In the shop state the coins can be
 * claimed. In the countdown state a timer runs until more accumulate. Init gets the cooldown from
 * the coin manager provider and subscribes to its timer. It then picks the state from the pending
 * quantity. A claim event switches to the countdown state, and the timer's Finished status
 * switches back. ReleaseObject undoes every subscription and clears the state, so the next
 * AttachPackage runs Init again on a clean object.
 */
using Jalbelio.Timers;
using UnityEngine;
using Jalbelio.Base;
using UnityEngine.UI;
using Jalbelio.Navigation;
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using MHIAP;
using Jalbelio.Coins;

namespace Jalbelio.Currencies.Rewards
{
    public class DailyFreeCoinsVM : MHBehaviour,IPoolRelease
    {
        private DailyFreeCoinPackage package;
        private FreeCoinsCooldown rewardDaily;
        private ThrottleCallback callback;
        public Text quantity;
        public Button clickableArea;
        public Button myButt;
        public GameObject separator;
        bool initialized;

        public GameObject[] buyElementsParent;
        public GameObject[] cooldownElementsParent;

        public Text countdownText;

        public RawImage packImage;
        public Texture[] intervalImages;


        /// <summary>
        /// AttachPackage and HideSeparatorLine both call it. The flag keeps the subscriptions from
        /// being repeated until ReleaseObject resets it.
        /// </summary>
        private void Init()
        {
            if (initialized)
            {
                return;
            }
            
            initialized = true;

            // rewardDaily is read right after this AddListener call. So the provider has to
            // deliver the coin manager within that call, or the check below throws.
            EventBus.Instance.AddListener<ProviderRequestAsync<Jalbelio.Coins.CoinManager>>(this,delegate (ProviderRequestAsync<Jalbelio.Coins.CoinManager> ev) 
            {
                rewardDaily = ev.instance.GetDailyCooldown();

                rewardDaily.GetTimer().StatusChanged.AddListener(AtCountdownStatusChanged);
                rewardDaily.GetTimer().StepChanged.AddListener(AtCountdownTick);
            });


            if (rewardDaily == null)
            {
                throw new UnityException("DailyFreeCoinsVM does not have FreeCoinsCooldown");
            }
            EventBus.Instance.AddListener<CurrenciesChannel.RewardWasClaimed<FreeCoinsCooldown>> (this, AtDailyFreeClaimed);

            myButt.onClick.AddListener (BuyProduct);
            clickableArea.onClick.AddListener (BuyProduct);


            // A positive pending quantity means coins can be claimed now. Zero means the cooldown
            // is still running.
            if (rewardDaily.GetQuantity() > 0)
            {
                SwitchToShopState();
            }
            else
            {
                SwitchToCountdownState();    
            }
            
        }
            
        public void SwitchToCountdownState()
        {   
            foreach(GameObject button in buyElementsParent)
            {
                button.SetActive(false);
            }
            foreach(GameObject button in cooldownElementsParent)
            {
                button.SetActive(true);
            }    

            UpdateQuantity();        
        }

        public void SwitchToShopState()
        {
            foreach(GameObject button in buyElementsParent)
            {
                button.SetActive(true);
            }
            foreach(GameObject button in cooldownElementsParent)
            {
                button.SetActive(false);
            }    

            UpdateQuantity();
        }

        /// <summary>
        /// When nothing is pending, the text shows the per-interval amount as a preview. For
        /// example, quantity 0 and 50 coins per interval display 50, and quantity 120 displays 120.
        /// </summary>
        protected void UpdateQuantity()
        {
            if (rewardDaily.GetQuantity() == 0)
            {
                quantity.text = rewardDaily.GetCoinsPerInterval().ToString();
            }
            else
            {
                quantity.text = rewardDaily.GetQuantity().ToString();
            }
            
            // Indexed directly by the available interval count. With 2 intervals it takes
            // intervalImages[2], so the array needs one more entry than the largest count.
            packImage.texture = intervalImages[rewardDaily.GetAvailableIntervals()];
           
            packImage.SetNativeSize();
        }

        protected void AtCountdownTick(SmarterCountdown counter)
        {
            // At 3600 seconds or more the hour field is shown, so 4000 uses h:M:S. At 3599 and
            // below only minutes and seconds are shown.
            if (counter.GetCurrentTime() >= 3600) // 1 hour in sec
            {

                countdownText.text = counter.GetCurrentStepAsClock("h:M:S");
            }
            else
            {

                countdownText.text = counter.GetCurrentStepAsClock("m:S");
            }
        }

        /// <summary>
        /// Only the Finished status acts here. Every other status change leaves the current state
        /// as it is.
        /// </summary>
        protected void AtCountdownStatusChanged(SmarterCountdown.Status newStatus)
        {
            if (newStatus == SmarterCountdown.Status.Finished)
            {
                SwitchToShopState();
            }
        }

        public void AttachPackage(DailyFreeCoinPackage package)
		{
            this.package = package;
            Init ();
        }

        /// <summary>
        /// Unlike an empty tap, a missing package throws with the object name. The lazily created
        /// callback reads the package field when it fires.
        /// </summary>
        void BuyProduct()
        {
            if (package == null)
            {
                throw new UnityException("BuyProduct but has no package attached " + gameObject.name);
            }
				if (callback == null) {
					callback = new ThrottleCallback(delegate {
						EventBus.Instance.Publish<IAPChannel.PurchaseStart>(new IAPChannel.PurchaseStart (package));
					}, "ClaimDailyFreeCoins");
					callback.throttleTime = 1;
				}
				callback.Trigger();
        }

        /// <summary>
        /// Any claimed FreeCoinsCooldown reward switches this view to the countdown state. The
        /// event is not matched against the attached package.
        /// </summary>
        void AtDailyFreeClaimed(CurrenciesChannel.RewardWasClaimed<FreeCoinsCooldown> ev)
        {
            SwitchToCountdownState();
        }

        public void HideSeparatorLine(bool isLastPack)
        {
            Init();

            if (separator != null)
            {
                separator.SetActive(!isLastPack);
            }             
        }

        /// <summary>
        /// Undoes the bus, button and timer subscriptions made in Init. It dereferences
        /// rewardDaily, so Init must have completed first.
        /// </summary>
        void DetachListeners()
        {
            EventBus.Instance.RemoveAllListeners(this);
            myButt.onClick.RemoveListener (BuyProduct);
            clickableArea.onClick.RemoveListener (BuyProduct);

            rewardDaily.GetTimer().StatusChanged.RemoveListener(AtCountdownStatusChanged);
            rewardDaily.GetTimer().StepChanged.RemoveListener(AtCountdownTick);


        }
        /// <summary>
        /// After detaching, it clears the cooldown, the initialized flag and the package, so the
        /// next AttachPackage runs Init in full. The separator is made visible again for the next
        /// user of the pooled object.
        /// </summary>
        public void ReleaseObject()
        {
            DetachListeners();
            rewardDaily = null;
            initialized = false;
            package = null;
            if (separator != null)
            {
                separator.SetActive(true);
            }
            PoolManager.ReleaseObject(gameObject);
        }
    }
}
