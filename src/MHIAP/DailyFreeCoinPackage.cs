/*
 * Daily free coin package whose grant comes from the coin manager's daily cooldown: each Consume
 * rebuilds the product with the cooldown's current quantity, credits it and records the claim on
 * the cooldown.
 */
using AlraVex;
using UnityEngine;
using Jalbelio.Currencies.Rewards;
using Jalbelio.Currencies;
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using Jalbelio.Coins;

namespace MHIAP {
  public class DailyFreeCoinPackage : CoinPackage {
    protected FreeCoinsCooldown daily;
    protected CoinProduct product;

    public DailyFreeCoinPackage(string sku, PayingStatus target, OfferType type, System.Collections.Generic.List<ShopType> list, bool isFree = true, System.Collections.Generic.IEnumerable<TagType> tags = null)
    :   base(sku, target, type, list, isFree, tags) {
      // daily stays null until the CoinManager provider answers this listener.
      EventBus.Instance.AddListener<ProviderRequestAsync<CoinManager>>(this, AtDailyFreeProvider);
    }

    /// <summary>
    /// Always offered, whether or not the cooldown can currently be claimed.
    /// </summary>
    public override bool IsValid() {
      return true;
    }

    protected void RefreshProduct() {
      int amount = daily.GetQuantity();
      {
        this.product = new CoinProduct(amount, "free");
        // Replaces the products parsed from the SKU, so only the cooldown's amount is granted.
        this.products = new System.Collections.Generic.List<IAPProduct>();
        this.products.Add(this.product);
      }
    }

    public override void Consume(PurchaseResult purchaseResult) {
      RefreshProduct();
      Logger.Info(string.Concat("Got free ", this.product.GetQuantity(), " coins"));

      if (this.daily == null) {
        Debug.LogError("DailyFreeMagicPackage cannot be used because missing FreeMagicCooldown");
      } else {
        base.Consume(purchaseResult);
  
        this.daily.AtClaim(this);
      }
    }

    void AtDailyFreeProvider(ProviderRequestAsync<CoinManager> e) {
      daily = e.instance.GetDailyCooldown();
    }   
  }
}
