/*
 * Lazily created singleton that turns the currencies listed in IAPLorroVel's currencies_used into
 * package providers and Soomla store assets. The constructor maps each recognised currency to its
 * default package provider and Soomla currency, then builds one VirtualCurrencyPack per non-free
 * package. The IProductProvider methods query every registered provider and merge the results, and
 * the IStoreAssets methods hand the prepared arrays to Soomla.
 */
using Jalbelio.Currencies;
using Soomla.Store;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AlraVex;
using Jalbelio.Base;
using MHIAP;

public class SoomlaCurrencyAssets : MHModel, IProductProvider, IStoreAssets
{
  /// <summary>
  /// Lists the item ids "magic" and "coins", the same ids used by the two currencies below and by
  /// the packs built later.
  /// </summary>
  public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory("General", new List<string>( new string[]{"magic", "coins"}) );
  public static VirtualCurrency SoomlaMagicCurrency = new VirtualCurrency("Magic", "Magic allows facedown cards to be unlocked", "magic");
  public static VirtualCurrency SoomlaCoinCurrency = new VirtualCurrency("Coins", "Coins", "coins");

  static SoomlaCurrencyAssets _instance = null;

  protected Dictionary<CurrencyName, IProductProvider> productProviders;
  protected VirtualCurrencyPack[] virtualCurrencyPackArray;
  protected List< VirtualCurrency > virtualCurrencyArray;


  //Provides packages' informations
  public static SoomlaCurrencyAssets Instance {
    get {
      // The first access runs the constructor, which throws if no currencies are configured or no
      // packages exist.
      if (_instance == null) {
        _instance = new SoomlaCurrencyAssets();
      }
      return _instance;
    }
  }

  private SoomlaCurrencyAssets() {
    // The property defaults to "magic", so by default only Magic is loaded; a value such as
    // "magic,coins" loads both.
    string[] currencyNames = MHModel.GetLorroVel<IAPLorroVel>().currencies_used.AsStringArray(new string[] { "," });
    if (currencyNames == null || currencyNames.Length == 0) {
      throw new UnityException("SoomlaCurrencyAssets : no currencies to load!");
    }
    productProviders = new Dictionary<CurrencyName, IProductProvider>(currencyNames.Length);
    virtualCurrencyArray = new List< VirtualCurrency>();
    for (int i = 0; i < currencyNames.Length; i++) {
      string key = currencyNames[i];
      // Names are compared case-insensitively; unrecognised names are ignored, and if none match,
      // productProviders stays empty and InitVirtualCurrencyPacks throws.
      if (key.ToLower() == "magic") {
        productProviders[CurrencyName.Magic] = DefaultMagicPackages.Instance;
        // Contains stops a repeated name from adding the currency twice; the dictionary entry is
        // simply overwritten with the same provider.
        if (!virtualCurrencyArray.Contains(SoomlaMagicCurrency)) {
          virtualCurrencyArray.Add(SoomlaMagicCurrency);
        }
      }
      if (key.ToLower() == "coins") {
        productProviders[CurrencyName.Coins] = DefaultCoinsPackages.Instance;
        if (!virtualCurrencyArray.Contains(SoomlaCoinCurrency)) {
          virtualCurrencyArray.Add(SoomlaCoinCurrency);
        }
      }
    }
    InitVirtualCurrencyPacks();
  }

  protected void InitVirtualCurrencyPacks() {
    if (productProviders == null || productProviders.Count == 0) {
      throw new UnityException("No provider available to init currency packs");
    }

    List< CurrencyPackage > packages = new List< CurrencyPackage>();
    foreach (IProductProvider provider in productProviders.Values) {
      packages.AddRange(provider.GetAllPackages());
    }

    if (packages == null || packages.Count == 0) {
      throw new UnityException("No CurrencyPackage available to init currency packs");
    }
    // Sized for every package, then trimmed by the Resize below to the packs actually filled; for
    // example, five packages with one free give four packs.
    virtualCurrencyPackArray = new VirtualCurrencyPack[packages.Count];

    int count =0;
    foreach (CurrencyPackage cp in packages) {
      // Free packages, such as the daily ones by default, get no pack.
      if (cp.IsFree()) continue;
      if (cp is MagicPackage) {
        // Each pack is bought through the market, with the SKU as product id and the price parsed
        // from the SKU.
        virtualCurrencyPackArray[count++] = new VirtualCurrencyPack(
          "magic", 
          "no description", 
          cp.GetSku(),
          cp.GetProduct<MagicProduct>().GetQuantity(), 
          "magic",
          new PurchaseWithMarket(
            cp.GetSku(), 
            cp.GetPriceSku()
          )
        );
      }
      if (cp is CoinPackage) {
        virtualCurrencyPackArray[count++] = new VirtualCurrencyPack(
          "coins", 
          "no description", 
          cp.GetSku(),
          cp.GetProduct<CoinProduct>().GetQuantity(), 
          "coins",
          new PurchaseWithMarket(
            cp.GetSku(), 
            cp.GetPriceSku()
          )
        );
      }
    }
    System.Array.Resize(ref virtualCurrencyPackArray, count);
  }

  private const string VERSION_CACHED_PACKAGES_KEY = "version_cached_packages";

  /// <summary>
  /// Returns the current Unix time on every call, not the value stored by UpdateVersion.
  /// </summary>
  public int GetVersion() {
    return DateTimeUtil.GetUnixTimestamp();
  }

  public static void UpdateVersion() {
    MHPlayerPrefs.SetPref(PrefType.INT, VERSION_CACHED_PACKAGES_KEY, DateTimeUtil.GetUnixTimestamp());
  }

  #region IStoreAssets Implementation
  public VirtualCurrency[] GetCurrencies() {
    return virtualCurrencyArray.ToArray();
  }

  public VirtualGood[] GetGoods() {
    return new VirtualGood[0];
  }

  public VirtualCurrencyPack[] GetCurrencyPacks() {
    // Returns the internal array itself, trimmed to the packs that were built.
    return virtualCurrencyPackArray;
  }

  public VirtualCategory[] GetCategories() {
    return new VirtualCategory[]{GENERAL_CATEGORY};
  }
  #endregion


  #region IProductProvider Implementation
  /// <summary>
  /// Gets the packages available to the shop from all providers.
  /// </summary>
  /// <returns>The packages.</returns>
  public ICollection<CurrencyPackage> GetPackages(ShopType type, PayingStatus target, OfferType offer) {
    List<CurrencyPackage> packages = new List<CurrencyPackage>();
    foreach (IProductProvider provider in productProviders.Values) {
      packages.AddRange(provider.GetPackages(type, target, offer));
    }
    return packages;
  }

  /// <summary>
  /// Gets the valid packages available to the shop from all providers.
  /// </summary>
  /// <returns>The packages.</returns>
  public ICollection<CurrencyPackage> GetValidPackages(ShopType type, PayingStatus target, OfferType offer) {
    List<CurrencyPackage> packages = new List<CurrencyPackage>();
    foreach (IProductProvider provider in productProviders.Values) {
      packages.AddRange(provider.GetValidPackages(type, target, offer));
    }
    return packages;
  }

  /// <summary>
  /// Gets all available packages.
  /// </summary>
  /// <returns>The packages.</returns>
  public ICollection<CurrencyPackage> GetAllPackages() {
    List<CurrencyPackage> packages = new List<CurrencyPackage>();
    foreach (IProductProvider provider in productProviders.Values) {
      packages.AddRange(provider.GetAllPackages());
    }
    return packages;
  }

  /// <summary>
  /// Gets the package using its <c>sku</c>.
  /// </summary>
  /// <returns>The package.</returns>
  /// <param name="sku">Sku.</param>
  public CurrencyPackage GetPackage(string sku) {
    CurrencyPackage package = null;
    // Returns the first non-null match from the providers, or null when none has the SKU.
    foreach (IProductProvider provider in productProviders.Values) {
      package = provider.GetPackage(sku);
      if (package != null) {
        break;
      }
    }
    return package;
  }
  #endregion

  /// <summary>
  /// Gets default currency for this build
  /// </summary>
  /// <returns></returns>
  public CurrencyName GetDefaultCurrencyFromThisBuild() {
    foreach (IProductProvider provider in productProviders.Values) {
      // Returns the currency of the first package of the first provider enumerated, and throws if
      // that provider has no packages; the Magic fallback applies only when there are no
      // providers.
      return new List<CurrencyPackage>(provider.GetAllPackages())[0].currencyType;
    }
    return CurrencyName.Magic;
  }
}
