using AlraVex;
using Jalbelio.Events;
using MHIAP;

namespace CrossPromo
{
    /// <summary>
    /// The interstitial of a sale: its buy starts the purchase of the sale package (the first the
    /// sale shop offers the player) through the purchase flow; it closes when the purchase is
    /// done, and waits for another buy when it was not.
    /// </summary>
    public class SaleInterstitialModal : XPromoInterstitialModal
    {
        UserManager userManager;
        CurrencyPackage package;

        void Awake()
        {
            eventBus.AddListener<StickyChannel.ProviderRequestAsync<UserManager>>(this, e => userManager = e.instance);
            eventBus.AddListener<IAPChannel.PurchaseEnd>(this, AtPurchaseEnd);
        }

        void OnDestroy()
        {
            eventBus.RemoveAllListeners(this);
        }

        public void BuyPackage()
        {
            if (package != null)
            {
                return;
            }
            PayingStatus status = userManager != null ? userManager.UserPayingStatus : PayingStatus.nonPayer;
            ShopModel model = new ShopModel(ShopType.sale, OfferType.none, status);
            if (model.GetPackages().Count == 0)
            {
                LogError("no sale package");
                return;
            }
            package = model.GetPackages()[0];
            eventBus.Publish(new IAPChannel.PurchaseStart(package));
        }

        void AtPurchaseEnd(IAPChannel.PurchaseEnd e)
        {
            if (e.package != package)
            {
                return;
            }
            package = null;
            if (e.result == PurchaseResult.success || e.result == PurchaseResult.notValid)
            {
                Close();
            }
        }
    }
}
