/*
 * Decides which shop modal should open and remembers the last shop that was shown. The constructor
 * subscribes to shop-opened and cross-promo log events, then publishes the manager as the sticky
 * IShopManager provider that MagicShopNode listens for. GetValidShopToOpen reads the user's paying
 * status and magic balance through bus requests that are answered during the call.
 */
using UnityEngine;
using Jalbelio.Base;
using Jalbelio.MHResources;
using Jalbelio.Events;
using CrossPromo;
using Jalbelio.Navigation;
using Jalbelio.Currencies;
using Jalbelio;
using MHIAP;

namespace AlraVex
{   
    public class MagicShopManager : MHModel, IShopManager
    {
        /// <summary>
        /// Set by ShopModalOpened events and overwritten with sale when a cross-promo sale view is
        /// logged; whichever event arrives last wins.
        /// </summary>
        ShopType lastOpenedShop;




        public MagicShopManager()
        {
            AttachListeners();
            // Listeners of ProviderRequestAsync<IShopManager>, such as MagicShopNode, receive this
            // instance as the shop manager.
            EventBus.Instance.Publish<StickyChannel.ProviderRequestAsync<IShopManager>>(new StickyChannel.ProviderRequestAsync<IShopManager>(this));
        }

        public ShopType GetLastOpenedShopType()
        {
            return lastOpenedShop;
        }

        public ShopType GetValidShopToOpen()
        {
            UserManager um = null;
            // Relies on the sticky provider answering synchronously; if no UserManager was
            // published yet, um stays null and the welcome check below throws. The listener is
            // removed at once, so each call leaves none behind.
            System.Action<StickyChannel.ProviderRequestAsync<UserManager>> atUserManager = (ev) =>
            {
                um = ev.instance;
            };
            EventBus.Instance.AddListener(this, atUserManager);
            EventBus.Instance.RemoveListener(this, atUserManager);

            int currentMagic = 0;
            // If no handler answers the request, currentMagic stays 0 and the zero-magic branch is
            // taken.
            EventBus.Instance.Publish<CurrenciesChannel.GetAvailableCurrency<Currency.Magic>>(new CurrenciesChannel.GetAvailableCurrency<Currency.Magic>(delegate(int magic) { currentMagic = magic; }));

            // Examples: a balance of 0 with the welcome shop allowed and a non-paying user gives
            // welcomeShop. A balance of 0 with a paying user gives zeroMagic. Any positive balance
            // gives defaultShop without the welcome check ever being evaluated.
            if (currentMagic == 0)
            {
                if (WelcomePackageShop.CanShowWelcomeShop() && um.UserPayingStatus == PayingStatus.nonPayer)
                {
                    return ShopType.welcomeShop;
                }
                return ShopType.zeroMagic;
            }
            return ShopType.defaultShop;
        }

        void AttachListeners()
        {
            EventBus.Instance.AddListener<ShopChannel.ShopModalOpened>(this, AtShopOpened);
            EventBus.Instance.AddListener<ShopChannel.ShopModalFinished>(this, AtShopFinished);
            EventBus.Instance.AddListener<Jalbelio.Events.XPromoChannel.LogEvent>(this, AtXpromoLogEvent);
        }

        void AtShopOpened(ShopChannel.ShopModalOpened e)
        {
            lastOpenedShop = e.shopType;
        }
        /// <summary>
        /// Subscribed but empty, so shop-finished events change nothing here.
        /// </summary>
        void AtShopFinished(ShopChannel.ShopModalFinished e)
        {
        }
        void AtXpromoLogEvent(Jalbelio.Events.XPromoChannel.LogEvent e)
        {
            if (e.isSale && e.eventType == CrossPromo.EventType.VIEW)
            {
                lastOpenedShop = ShopType.sale;
            }
        }
        
    }
}
