/*
 * Product granting tournament entries without cooldown: its quantity comes from the first SKU
 * token, and Consume credits that many through the event bus.
 */
using System;
using Jalbelio.Currencies;
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using AlraVex;

namespace MHIAP {
  public class TournamentWithoutCooldownProduct : IAPProduct {
    public const int SKU_INDEX_QUANTITY = 0;
    public const int SKU_INDEX_TOURNAMENT = 1;

    public TournamentWithoutCooldownProduct(string name = "") : base(name) {
      this.currencyName = CurrencyName.TournamentWithoutCooldown;
    }

    public TournamentWithoutCooldownProduct(int quantity, string name = "") : base(name) {
      this.currencyName = CurrencyName.TournamentWithoutCooldown;
      this.quantity = quantity;
    }

    public override void Consume(PurchaseResult result) {
      // Canceled and failed grant nothing, notValid grants only in debug builds, and skippedFlow
      // and success grant; unlike the coin and magic products, no paying status is changed.
      if (result == PurchaseResult.canceled || result == PurchaseResult.failed) {
        return;
      }
      switch (result) {
        case PurchaseResult.notValid: //For debuging purpose, when using Unity's IAP
          if (UnityEngine.Debug.isDebugBuild) {
            AddTournamentCurrency();
          }
          break;
        case PurchaseResult.skippedFlow: //When skipping IAP flow (for user with "Paying" status)
          AddTournamentCurrency();
          break;
        case PurchaseResult.success:
          AddTournamentCurrency();
          break;
      }
    }

    void AddTournamentCurrency() {
       // Published with the Reward source rather than Shop, unlike the coin and magic products.
       EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>(quantity, CurrencyUpdateSource.Reward, null)); 
    }


    /// <summary>
    /// Token 0 is the quantity and token 1 is ignored, so "3_x" yields 3; a parse error is caught
    /// and returns false, as does a parsed -1.
    /// </summary>
    public static bool TryParseValues(string[] skuTokens, out int quantity) {
      if (skuTokens == null || skuTokens.Length == 0) {
        quantity = -1;
        return false;
      }

      try {
        quantity = -1;
        int index = 0;
        foreach (string token in skuTokens) {
          switch (index) {
            case SKU_INDEX_QUANTITY:
              quantity = Int32.Parse(token);
              break; 
            case SKU_INDEX_TOURNAMENT:
              break;
          }
          index++;
        }

        return quantity != -1; 
      } catch (System.Exception e) {
        Logger.Warn("Could not parse TournamentProduct! " + e.Message);
      }
      quantity = -1;
      return false;
    }

    public static bool TryParse(string sku, string[] skuTokens, out TournamentWithoutCooldownProduct product) {
      if (skuTokens == null || skuTokens.Length == 0) {
        product = null;
        return false;
      }

      // The SKU becomes the product's name and the quantity is written straight into its field; on
      // failure the out value is reset to null.
      product = new TournamentWithoutCooldownProduct(sku);
      if (TryParseValues(skuTokens, out product.quantity)) {
        return true;
      }

      product = null;
      return false;
    }
  }
}
