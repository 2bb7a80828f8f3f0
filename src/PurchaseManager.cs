using System;
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Events;
using MHIAP;
using Soomla.Store;

/// <summary>
/// The purchase flow between the shops and the store. A view starts a purchase with
/// IAPChannel.PurchaseStart(package); a paid package is bought from the store, a free one is
/// granted without it (skippedFlow); the package is consumed when granted and
/// IAPChannel.PurchaseEnd(package, result) ends the flow in every case. IAPChannel.PackagesStatus
/// calls back once the store's prices are on the packages.
/// </summary>
public class PurchaseManager : MHModel
{
    SoomlaCurrencyAssets catalog = SoomlaCurrencyAssets.Instance;
    List<Action> waitingForPrices = new List<Action>();
    bool pricesKnown;
    CurrencyPackage buying;

    public PurchaseManager()
    {
        // The game has one store listener: a new manager takes over from an older one.
        StoreEvents.OnMarketItemsRefreshFinished = AtMarketItemsRefreshed;
        StoreEvents.OnMarketPurchase = pack => End(PurchaseResult.success);
        StoreEvents.OnMarketPurchaseCancelled = pack => End(PurchaseResult.canceled);
        StoreEvents.OnUnexpectedStoreError = message => End(PurchaseResult.failed);

        EventBus.Instance.AddListener<IAPChannel.PackagesStatus>(this, AtPackagesStatus);
        EventBus.Instance.AddListener<IAPChannel.PurchaseStart>(this, AtPurchaseStart);

        SoomlaStore.Initialize(catalog);
    }

    void AtMarketItemsRefreshed(List<MarketItem> items)
    {
        foreach (MarketItem item in items)
        {
            CurrencyPackage package = catalog.GetPackage(item.ProductId);
            if (package != null)
            {
                package.name = item.MarketTitle;
                package.price = (float)item.Price;
                package.displayPrice = item.MarketPriceAndCurrency;
                package.currencyCode = item.MarketCurrencyCode;
            }
        }
        pricesKnown = true;
        foreach (Action onReady in waitingForPrices)
        {
            onReady();
        }
        waitingForPrices.Clear();
    }

    void AtPackagesStatus(IAPChannel.PackagesStatus e)
    {
        if (pricesKnown)
        {
            e.onReady();
        }
        else
        {
            waitingForPrices.Add(e.onReady);
        }
    }

    void AtPurchaseStart(IAPChannel.PurchaseStart e)
    {
        if (buying != null)
        {
            Logger.Warn("PurchaseManager: " + e.package + " while buying " + buying);
            return;
        }
        buying = e.package;
        if (e.package.IsFree())
        {
            End(PurchaseResult.skippedFlow);
        }
        else
        {
            StoreInventory.BuyItem(e.package.GetSku());
        }
    }

    /// <summary>
    /// Grants the package only when it was paid for (or free), then ends the purchase.
    /// </summary>
    void End(PurchaseResult result)
    {
        CurrencyPackage package = buying;
        buying = null;
        if (package == null)
        {
            return;
        }
        Logger.Info("PurchaseManager: " + package + " " + result);
        if (result != PurchaseResult.canceled && result != PurchaseResult.failed)
        {
            package.Consume(result);
        }
        EventBus.Instance.Publish(new IAPChannel.PurchaseEnd(package, result));
    }
}
