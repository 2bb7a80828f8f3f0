/*
 * Binds a daily free magic package to a pooled shop view. The view looks up its child controls
 * once. It shows the first product's quantity and sends taps on either the button or the clickable
 * area to one throttled publish of a purchase start for the attached package. Releasing the view
 * shows the separator again before the object goes back to the pool.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using MHIAP;
using UnityEngine;
using UnityEngine.UI;

namespace AlraVex
{
    public class DailyFreeViewModel : MHBehaviour,IPoolRelease
    {
        DailyFreeMagicPackage package;
        Jalbelio.Currencies.Rewards.FreeMagicCooldown rewardDaily;
        ThrottleCallback callback;
        public Text quantity;
        Button clickableArea;
        Button myButt;
        GameObject separator;
        bool initialized;
        public bool hasSeparator = true;

        /// <summary>
        /// Idempotent, so AttachPackage, HideSeparatorLine and ReleaseObject can each call it first
        /// in any order. The child lookups and listener registration happen only on the first call.
        /// </summary>
        void Init()
        {
            if (initialized)
            {
                return;
            }

            clickableArea = transform.Find("ClickableArea").GetComponent<Button>();
            myButt = transform.Find("Button").GetComponent<Button>();
            if (hasSeparator)
            {
                separator = transform.Find("PackSeparator").gameObject;
            }

            // These listeners are added only once, because of the initialized guard. A pooled
            // instance that is attached again does not stack handlers.
            myButt.onClick.AddListener (BuyProduct);
            clickableArea.onClick.AddListener (BuyProduct);

            initialized = true;
        }

        public void AttachPackage(DailyFreeMagicPackage package)
    	{
            this.package = package;
            Init ();

            if (quantity != null)
            {
                // Set on each attach, as a pooled view comes back with another package.
                quantity.text = package.GetFirstProduct().GetQuantity().ToString();
            }
        }

        /// <summary>
        /// Returns quietly when no package has been attached.
        /// </summary>
        void BuyProduct()
        {
            if (package == null)
            {
                return;
				
            }
				// Created lazily and then reused, so every tap goes through the same throttle. The
				// delegate reads the package field when it fires, so it publishes whatever package
				// is attached at that moment.
				if (callback == null) {
					callback = new ThrottleCallback(delegate {
						EventBus.Instance.Publish<IAPChannel.PurchaseStart>(new IAPChannel.PurchaseStart (package));
					}, "ClaimDailyFreeMagic");
					callback.throttleTime = 1;
				}
				callback.Trigger();
        }

        public void HideSeparatorLine(bool isLastPack)
        {
            Init();
            if (hasSeparator)
            {
                separator.SetActive(!isLastPack);
            }              
        }

        /// <summary>
        /// Makes the separator visible again so the next row that reuses this pooled object starts
        /// visible. HideSeparatorLine then decides whether to hide it.
        /// </summary>
        public void ReleaseObject()
        {
            Init();
            if (hasSeparator)
            {
                separator.SetActive(true);
            }
            PoolManager.ReleaseObject(gameObject);
        }
    }
}
