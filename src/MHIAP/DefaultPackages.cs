using System.Collections.Generic;
using System.Linq;

namespace MHIAP
{
  /// <summary>
  /// A catalog of packages written in the game: a package is offered to a shop when the shop is in
  /// its list, its paying tier matches (any matches every tier) and its offer is the one asked.
  /// </summary>
  public abstract class DefaultPackages : IProductProvider
  {
    protected List<CurrencyPackage> packages = new List<CurrencyPackage>();

    protected static List<ShopType> Shops(params ShopType[] types)
    {
      return new List<ShopType>(types);
    }

    public ICollection<CurrencyPackage> GetPackages(ShopType type, PayingStatus target, OfferType offer)
    {
      return packages.FindAll(p => p.GetShopType().Contains(type) && p.GetOfferType() == offer
        && (p.GetTargetUser() == target || p.GetTargetUser() == PayingStatus.any || target == PayingStatus.any));
    }

    public ICollection<CurrencyPackage> GetValidPackages(ShopType type, PayingStatus target, OfferType offer)
    {
      return GetPackages(type, target, offer).Where(p => p.IsValid()).ToList();
    }

    public ICollection<CurrencyPackage> GetAllPackages()
    {
      return packages;
    }

    public CurrencyPackage GetPackage(string sku)
    {
      return packages.Find(p => p.GetSku() == sku);
    }
  }

  /// <summary>
  /// The coins build's catalog: coin packs in the default shop and the daily free coins.
  /// </summary>
  public class DefaultCoinsPackages : DefaultPackages
  {
    static DefaultCoinsPackages instance;

    public static DefaultCoinsPackages Instance
    {
      get { return instance ?? (instance = new DefaultCoinsPackages()); }
    }

    DefaultCoinsPackages()
    {
      packages.Add(new DailyFreeCoinPackage("0_coins_0_free", PayingStatus.any, OfferType.none, Shops(ShopType.defaultShop)));
      packages.Add(new CoinPackage("50_coins_0.99", PayingStatus.any, OfferType.none, Shops(ShopType.defaultShop)));
      packages.Add(new CoinPackage("300_coins_4.99", PayingStatus.any, OfferType.none, Shops(ShopType.defaultShop), false, new[] { CurrencyPackage.TagType.MostPopular }));
      packages.Add(new CoinPackage("700_coins_9.99", PayingStatus.any, OfferType.none, Shops(ShopType.defaultShop), false, new[] { CurrencyPackage.TagType.BestValue }));
    }
  }
}
