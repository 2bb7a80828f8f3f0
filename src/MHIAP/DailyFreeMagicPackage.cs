/*
 * Daily free magic package: grants the magic product parsed from its SKU and, once the cooldown
 * from the MagicManager provider is known, records the claim on it.
 */
using AlraVex;
using UnityEngine;
using Jalbelio.Currencies.Rewards;
using Jalbelio.Currencies;
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;

namespace MHIAP {
  public class DailyFreeMagicPackage : MagicPackage {
    protected FreeMagicCooldown daily;
    protected MagicProduct product;

    public DailyFreeMagicPackage(string sku, PayingStatus target, OfferType type, System.Collections.Generic.List<ShopType> list, bool isFree = true, System.Collections.Generic.IEnumerable<TagType> tags = null)
    :   base(sku, target, type, list, isFree, tags) {
      // GetProduct returns null if the SKU did not yield a MagicProduct.
      this.product = GetProduct<MagicProduct>();
      EventBus.Instance.AddListener<ProviderRequestAsync<MagicManager>>(this, AtDailyFreeProvider);
    }

    public override bool IsValid() {
      // Hidden until the cooldown has arrived and reports that it can be claimed.
      return daily != null && daily.CanBeClaimed();
    }

    public override void Consume(PurchaseResult purchaseResult) {
      Logger.Info(string.Concat("Got free ", this.product.GetQuantity(), " magic"));

      // Magic is credited before the cooldown check, so it is granted even when daily is null.
      base.Consume(purchaseResult);

      if (this.daily == null) {
        Debug.LogError("DailyFreeMagicPackage cannot be used because missing FreeMagicCooldown");
      } else {     
        this.daily.AtClaim(this);
      }
    }   

    void AtDailyFreeProvider(ProviderRequestAsync<MagicManager> ev) {
      daily = ev.instance.GetDailyCooldown();
    }
  }
}
