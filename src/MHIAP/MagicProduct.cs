/*
 * Magic product that credits its quantity of magic through the event bus on a consumed purchase
 * and, on a real success, raises the user's paying status according to the amount bought.
 */
using System;
using Jalbelio.Currencies;
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using AlraVex;

namespace MHIAP {
  public class MagicProduct : IAPProduct {
    public const int SKU_INDEX_QUANTITY = 0;
    public const int SKU_INDEX_MAGIC = 1;
    /// <summary>
    /// Purchases of at least this much magic make the user a dolphin.
    /// </summary>
    public const int MAKE_DOLPHIN_MINIMUM_MAGIC_VALUE = 10;

    private UserManager userManager;

    public MagicProduct(string name = "") : base(name) {
      this.currencyName = CurrencyName.Magic;
    }

    public MagicProduct(int quantity, string name = "") : base(name) {
      this.currencyName = CurrencyName.Magic;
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
            AddMagic();
          }
          break;
        case PurchaseResult.skippedFlow: //When skipping IAP flow (for user with "Paying" status)
          AddMagic();
          break;
        case PurchaseResult.success:
          AddMagic();
          UpdatePlayerStatus();
          break;
      }
    }

    protected void AddMagic() {
        EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>(quantity, CurrencyUpdateSource.Shop, null));
     
    }

    protected void UpdatePlayerStatus() {
      if (userManager == null) {
        // Each call while userManager is null adds a listener; if the provider has not answered by
        // the check below, this purchase leaves the status unchanged.
        EventBus.Instance.AddListener<ProviderRequestAsync<UserManager>>(this, ev => {
          userManager = ev.instance;
        });
      }
      // Dolphins are never changed. Otherwise a quantity of 10 or more makes a dolphin, and a
      // smaller amount, say 5, moves any other status to regular.
      if (userManager != null && userManager.UserPayingStatus != PayingStatus.dolphin) {
        if (quantity >= MAKE_DOLPHIN_MINIMUM_MAGIC_VALUE) {
          userManager.UserPayingStatus = PayingStatus.dolphin;
        } else if (userManager.UserPayingStatus != PayingStatus.regular) {
          userManager.UserPayingStatus = PayingStatus.regular;
        }
      }
    }

    /// <summary>
    /// Reads the quantity from token 0 and ignores token 1, so "5_x_0.99" yields 5; a parse error
    /// is caught and returns false, as does a parsed -1.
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
            case SKU_INDEX_MAGIC:
              break;
          }
          index++;
        }

        return quantity != -1; 
      } catch (System.Exception e) {
        Logger.Warn("Could not parse MagicProduct! " + e.Message);
      }
      quantity = -1;
      return false;
    }

    public static bool TryParse(string sku, string[] skuTokens, out MagicProduct product) {
      if (skuTokens == null || skuTokens.Length == 0) {
        product = null;
        return false;
      }

      product = new MagicProduct(sku);
      if (TryParseValues(skuTokens, out product.quantity)) {
        return true;
      }

      product = null;
      return false;
    }
  }
}
