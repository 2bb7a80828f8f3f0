/*
 * Holds the packages one shop offers for a paying status and offer type, sorted by price once at
 * construction. When no packages are passed in, they are fetched for the type, status and offer.
 * Dolphin users get the list from most to least expensive, every other status from least to most.
 * The model listens for purchase end and stops listening once a purchase succeeds or is reported
 * not valid.
 */
using System.Linq;
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Events;
using MHIAP;

public class ShopModel : MHModel
{
    private ShopType        type;
    private OfferType       offer;
    private PayingStatus    status;
    private List<CurrencyPackage> packages;

    public ShopModel(ShopType type, OfferType offerType, PayingStatus status, ICollection<CurrencyPackage> packagesUnordered = null)
    {
        this.type       = type;
        this.offer      = offerType;
        this.status     = status;

        if (packagesUnordered == null)
        {
            packagesUnordered = SoomlaCurrencyAssets.Instance.GetValidPackages(this.type, this.status, this.offer);
        }

        if (status == PayingStatus.dolphin)
        {
            // Example: prices 1, 5 and 10 become 10, 5, 1 for dolphin and 1, 5, 10 otherwise; LINQ
            // ordering is stable, so equal prices keep their incoming order.
            packages = new List<CurrencyPackage>(packagesUnordered.OrderByDescending(
                package => package.GetPriceSku())).ToList();
        }
        else
        {
            packages = new List<CurrencyPackage>(packagesUnordered.OrderBy(
                package => package.GetPriceSku())).ToList();
        }

        // An empty list only logs a warning; GetLowestPricePackage then returns null.
        if (packages.Count == 0)
        {
            Logger.Warn("ShopModel created but with an empty package list.");
        }

        AddListeners();
    }

    public ShopType GetShopType()
    {
        return this.type;
    }

    public List<CurrencyPackage> GetPackages()
    {
        return packages;
    }

    public int GetNumberOfPackages()
    {
        return packages.Count;
    }

    public CurrencyPackage GetLowestPricePackage()
    {
        if (this.packages.Count == 0)
            return null;

        var lowestPrice = packages[0].GetPriceSku();
        var lowest = packages[0];

        // A linear scan with a strict comparison, so it does not depend on the sort direction, and
        // among equal lowest prices the first in list order wins.
        foreach (var package in packages)
        {
            if (lowestPrice > package.GetPriceSku())
            {
                lowest = package;
                lowestPrice = package.GetPriceSku();
            }
        }

        return lowest;
    }

    public PayingStatus GetUserPayingStatus()
    {
        return status;
    }

    #region Events

    protected void AtPurchaseEnd(IAPChannel.PurchaseEnd e) {

        Logger.Info("ShopModel AtPurchaseEnd " + e.result + " user bought " + e.package.name);

        // Any other result keeps the listener, so a later purchase end is still received.
        if (e.result == MHIAP.PurchaseResult.success || e.result == MHIAP.PurchaseResult.notValid)
        {
            RemoveListeners();
        }
    }

    #endregion

    public void AddListeners()
    {
        EventBus.Instance.AddListener<IAPChannel.PurchaseEnd>(this, AtPurchaseEnd);
    }

    public void RemoveListeners()
    {
        EventBus.Instance.RemoveAllListeners(this);
    }
}
