namespace MHIAP
{
  /// <summary>
  /// The magic build's catalog: three packs for each paying tier in the default and zero-magic
  /// shops with the daily free magic, the welcome offer, the narrow-loss offer (magic and minutes
  /// of play) and the sale.
  /// </summary>
  public class DefaultMagicPackages : DefaultPackages
  {
    static DefaultMagicPackages instance;

    public static DefaultMagicPackages Instance
    {
      get { return instance ?? (instance = new DefaultMagicPackages()); }
    }

    DefaultMagicPackages()
    {
      MagicLorroVel magic = Jalbelio.Base.MHModel.GetLorroVel<MagicLorroVel>();
      int dailyQuantity = magic == null ? 1 : magic.dailyQuantity.AsInt;
      packages.Add(new DailyFreeMagicPackage(dailyQuantity + "_magic_0_free", PayingStatus.any, OfferType.none, Shops(ShopType.defaultShop, ShopType.zeroMagic)));
      AddTier(PayingStatus.nonPayer, "5_magic_0.99", "15_magic_1.99", "40_magic_4.99");
      AddTier(PayingStatus.regular, "10_magic_0.99", "25_magic_1.99", "60_magic_4.99");
      AddTier(PayingStatus.dolphin, "70_magic_4.99", "150_magic_9.99", "400_magic_19.99");
      packages.Add(new MagicPackage("20_magic_0.99", PayingStatus.nonPayer, OfferType.none, Shops(ShopType.welcomeShop)));
      packages.Add(new MagicPackage("3_magic_0.99_time_2", PayingStatus.any, OfferType.none, Shops(ShopType.narrowLoss)));
      packages.Add(new MagicPackage("50_magic_2.99", PayingStatus.any, OfferType.none, Shops(ShopType.sale)));
    }

    /// <summary>
    /// The middle pack is the most popular, the largest the best value.
    /// </summary>
    void AddTier(PayingStatus tier, string small, string middle, string large)
    {
      packages.Add(new MagicPackage(small, tier, OfferType.none, Shops(ShopType.defaultShop, ShopType.zeroMagic)));
      packages.Add(new MagicPackage(middle, tier, OfferType.none, Shops(ShopType.defaultShop, ShopType.zeroMagic), false, new[] { CurrencyPackage.TagType.MostPopular }));
      packages.Add(new MagicPackage(large, tier, OfferType.none, Shops(ShopType.defaultShop, ShopType.zeroMagic), false, new[] { CurrencyPackage.TagType.BestValue }));
    }
  }
}
