/*
 * Coin product that credits its quantity of coins through the event bus when a purchase is
 * consumed, and reads that quantity from the first SKU token.
 */
using System;
using Jalbelio.Currencies;
using Jalbelio.Coins;
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using AlraVex;

namespace MHIAP {
  public class CoinProduct : IAPProduct {
    public const int SKU_INDEX_QUANTITY = 0;
    public const int SKU_INDEX_COINS = 1;

    /// <summary>
    /// Filled by the provider listener in UpdatePlayerStatus; null until the provider has answered.
    /// </summary>
    private UserManager userManager;

    public CoinProduct(string name = "") : base(name) {
      this.currencyName = CurrencyName.Coins;
    }

    public CoinProduct(int quantity, string name = "") : base(name) {
      this.currencyName = CurrencyName.Coins;
      this.quantity = quantity;
    }

    public override void Consume(PurchaseResult result) {
      // Canceled and failed purchases grant nothing, notValid grants only in debug builds, and
      // only success can change the paying status.
      if (result == PurchaseResult.canceled || result == PurchaseResult.failed) {
        return;
      }
      switch (result) {
        case PurchaseResult.notValid: //For debuging purpose, when using Unity's IAP
          if (UnityEngine.Debug.isDebugBuild) {
            AddCoins();
          }
          break;
        case PurchaseResult.skippedFlow: //When skipping IAP flow (for user with "Paying" status)
          AddCoins();
          break;
        case PurchaseResult.success:
          AddCoins();
          UpdatePlayerStatus();
          break;
      }
    }

    protected void AddCoins() {
        EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Coins>(quantity, CurrencyUpdateSource.Shop, null));
      
    }

    protected void UpdatePlayerStatus() {
      if (userManager == null) {
        // Each call while userManager is still null adds a listener; if the provider has not
        // answered by the check below, this purchase leaves the status unchanged.
        EventBus.Instance.AddListener<ProviderRequestAsync<UserManager>>(this, ev => {
          userManager = ev.instance;
        });
      }
      // Only a nonPayer is promoted, to regular; coin purchases never move any other status.
      if (userManager != null && userManager.UserPayingStatus == PayingStatus.nonPayer) {
        userManager.UserPayingStatus = PayingStatus.regular;
      }
    }


    /// <summary>
    /// Reads the quantity from token 0, so "100_x_4.99" yields 100; a non-integer or overflowing
    /// first token is caught and gives false, and a parsed value of -1 is also treated as failure.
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
          }
          index++;
        }

        return quantity != -1; 
      } catch (System.Exception e) {
        Logger.Warn("Could not parse CoinsProduct! " + e.Message);
      }
      quantity = -1;
      return false;
    }

    public static bool TryParse(string sku, string[] skuTokens, out CoinProduct product) {
      if (skuTokens == null || skuTokens.Length == 0) {
        product = null;
        return false;
      }

      product = new CoinProduct(sku);
      // Writes straight into the new product's field; the SKU itself becomes the product name.
      if (TryParseValues(skuTokens, out product.quantity)) {
        return true;
      }

      product = null;
      return false;
    }
  }
}
