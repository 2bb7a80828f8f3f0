/*
 * Base for shop packages: the constructor stores the SKU, target user, offer type, shop list and
 * tags, lets the subclass's ParseSku fill products and priceSku, and rejects a package with no
 * products unless its SKU contains "free". Consume then hands the purchase result to every product
 * in list order, and IsValid is the hook subclasses use to hide a package.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MHIAP {
  public abstract class CurrencyPackage : Jalbelio.Base.MHModel {
    protected string sku;
    protected float priceSku;
    protected List<IAPProduct> products;
    protected PayingStatus targetUser = PayingStatus.nonPayer;
    protected OfferType offerType = OfferType.none;
    /// <summary>
    /// Replaced by the constructor argument, so it holds whatever list the caller passed, including
    /// null.
    /// </summary>
    protected List<ShopType> shopTypeList = new List<ShopType>() {ShopType.defaultShop};
    protected List<TagType> tags;
    protected bool isFree;
    protected bool isStorePackage = true;

    public CurrencyPackage(string sku, PayingStatus target, OfferType type, List<ShopType> list, bool isFree = false, IEnumerable<TagType> tags = null) {
      this.sku = sku;
      this.targetUser = target;
      this.offerType = type;
      this.shopTypeList = list;
      this.isFree = isFree;

      if (tags != null) {
        // Copied, so later AddTag calls do not change the caller's collection.
        this.tags = new List<TagType>(tags);
      }

      // Virtual call from the constructor: it runs before derived constructor bodies, so subclass
      // fields and currencyType are not yet set while parsing.
      ParseSku();
      // A null SKU passes ParseSku's early return but throws here; an empty SKU leaves products
      // null and throws the exception below.
      if (!sku.Contains("free")) {
        if (products == null || products.Count == 0) {
          throw new UnityException("Package but contains no products." + sku);
        }
      }
    }

    public abstract void ParseSku();

    public string name {
      get;
      set;
    }

    public float price  {
      get;
      set;
    }

    public string displayPrice {
      get;
      set;
    }

      public string currencyCode
      {
          get;
          set;

      }

    public Jalbelio.Currencies.CurrencyName currencyType {
      get;
      protected set;
    }

    public string GetSku() {
      return sku;
    }

    public float GetPriceSku() {
      return priceSku;
    }

    public List<IAPProduct> GetProducts() {
      return products;
    }

    public IAPProduct GetFirstProduct() {
      if (products == null || products.Count == 0) {
        return null;
      }
      return products[0];
    }

    public T GetProduct<T>() where T:IAPProduct {
      if (products == null || products.Count == 0) {
        return null;
      }

      foreach (IAPProduct iap in products) {
        // Exact type match, so a subclass of T is not returned.
        if (iap.GetType() == typeof(T)) {
          return iap as T;
        }
      }

      return null;
    }

    public PayingStatus GetTargetUser() {
      return targetUser;
    }

    public OfferType GetOfferType() {
      return offerType;
    }

    public List<ShopType> GetShopType() {
      return shopTypeList;
    }

    public enum TagType {
      BestValue,
      MostPopular
    }

    public bool HasTag(TagType tag) {
      return tags != null && tags.Contains(tag);
    }

    public void AddTag(TagType tag) {
      if (tags == null) {
        tags = new List<TagType>();
      }
      // Keeps the tag list free of duplicates.
      if (!tags.Contains(tag)) {
        tags.Add(tag);
      }
    }

    public List<TagType> GetTags() {
      return tags;
    }

    public bool IsFree() {
      return isFree;
    }

    public bool IsStorePackage() {
      return isStorePackage;
    }

    public virtual void Consume(PurchaseResult purchaseResult) {
      foreach (IAPProduct product in products) {
        product.Consume(purchaseResult);
      }
    }
    
    public virtual bool IsValid() {
      return true;
    }

    public override string ToString() {
      return string.Format("[CurrencyPackage: sku={0}]", sku);
    }
  }
}
