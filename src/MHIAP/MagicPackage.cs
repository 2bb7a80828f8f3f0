/*
 * Magic package built from an underscore-separated SKU: the third token is the price, a
 * MagicProduct comes from the first token, and an optional InGameTimeProduct comes from the fifth.
 */
using AlraVex;
using UnityEngine;
using Jalbelio.Currencies;

namespace MHIAP
{
  /// <summary>
  /// Magic package is a CurrencyPackage that handles Magic.
  /// </summary>
  public class MagicPackage : CurrencyPackage
  {
    public const int SKU_INDEX_PRICE = 2;

    public const char SKU_SEPARATOR = '_';

    public MagicPackage(string sku, PayingStatus target, OfferType type, System.Collections.Generic.List<ShopType> list, bool isFree = false, System.Collections.Generic.IEnumerable<TagType> tags = null)
    :   base(sku, target, type, list, isFree, tags) {
      this.currencyType = CurrencyName.Magic;
    }

    /// <summary>
    /// Parses the SKU. This method is called by the constructor.
    /// </summary>
    public override void ParseSku() {

      if (string.IsNullOrEmpty(sku)) {
        return;
      }

      string[] tokens = sku.Split(SKU_SEPARATOR);

      int currentIndex = 0;
      foreach (string token in tokens) {
        switch (currentIndex) {
          case SKU_INDEX_PRICE:
            priceSku     = float.Parse(token);
            break;
        }
        currentIndex++;
      }

      // Example: "5_x_0.99_y_30" gives priceSku 0.99, magic 5 and extra time 30; "5_x_0.99" gives
      // only the magic product.
      products = new System.Collections.Generic.List<IAPProduct>();

      MagicProduct magic;
      if (MagicProduct.TryParse(sku, tokens, out magic)) {
        products.Add(magic);
      }

      InGameTimeProduct inGameTime;
      // A failed extra-time parse is normal for magic-only SKUs and just leaves that product out.
      if (InGameTimeProduct.TryParse(sku, tokens, out inGameTime)) {
        products.Add(inGameTime);
      }
    }
  }
}
