/*
 * Package granting tournament entries without cooldown; its SKU is split on underscores and a
 * single product is parsed from it. No price token is read, so priceSku stays 0.
 */
using AlraVex;

namespace MHIAP
{
  /// <summary>
  /// Package that handles tournament entries without cooldown.
  /// </summary>
  public class TournamentWithoutCooldownPackage : CurrencyPackage
  {
    public const int SKU_INDEX_QUANTITY = 0;
    public const char SKU_SEPARATOR = '_';

    public TournamentWithoutCooldownPackage(string sku, PayingStatus target, OfferType type, System.Collections.Generic.List<ShopType> list, bool isFree = false, System.Collections.Generic.IEnumerable<TagType> tags = null)
    :   base(sku, target, type, list, isFree, tags) {
      this.currencyType = Jalbelio.Currencies.CurrencyName.TournamentWithoutCooldown;
    }

    /// <summary>
    /// Parses the SKU. This method is called by the constructor.
    /// </summary>
    public override void ParseSku() {

      if (string.IsNullOrEmpty(sku)) {
        return;
      }

      string[] tokens = sku.Split(SKU_SEPARATOR);

      // If the first token is not an integer, products stays empty and the base constructor throws
      // unless the SKU contains "free".
      products = new System.Collections.Generic.List<IAPProduct>();
      TournamentWithoutCooldownProduct tournament;
      if (TournamentWithoutCooldownProduct.TryParse(sku, tokens, out tournament)) {
        products.Add(tournament);
      }
    }
  }
}
