using System.Collections.Generic;

namespace MHIAP
{
    /// <summary>
    /// A catalog of packages: those for a shop type, a paying tier and an offer (valid ones only, or
    /// all of them), every package, or one by its SKU.
    /// </summary>
    public interface IProductProvider
    {
        ICollection<CurrencyPackage> GetPackages(ShopType type, PayingStatus target, OfferType offer);
        ICollection<CurrencyPackage> GetValidPackages(ShopType type, PayingStatus target, OfferType offer);
        ICollection<CurrencyPackage> GetAllPackages();
        CurrencyPackage GetPackage(string sku);
    }
}
