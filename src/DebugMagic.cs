/*
 * In debug builds only, adds three entries to the debug menu: one removes ten million magic, one
 * grants ten, and one resets the daily free cooldown through the magic manager.
 */
using Jalbelio.Base;
using Jalbelio.Currencies;
using Jalbelio.Events;
using AlraVex;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

public class DebugMagic : MHBehaviour
{
  private MagicManager magicManager;

  // Use this for initialization
  void Start()
  {
    // Returning before base.Start means a release build registers nothing and also skips the base
    // setup.
    if (!Debug.isDebugBuild) return;
    base.Start();

    EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<MagicManager>>(this, (StickyChannel.ProviderRequestAsync<MagicManager> ev) =>
    {
      magicManager = ev.instance;
    });

    AddDebug();
  }

  protected void AddDebug()
  {
    eventBus.Publish(new DebugChannel.AddDebugFunction()
    {
      name = "Clear magic",
      function = () =>
      {
        eventBus.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>(-10000000, CurrencyUpdateSource.Debug));
      }
    });
    eventBus.Publish(new DebugChannel.AddDebugFunction()
    {
      name = "Magic +10",
      function = () =>
      {
        eventBus.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>(10, CurrencyUpdateSource.Debug));
      }
    });
    eventBus.Publish(new DebugChannel.AddDebugFunction()
    {
      name = "Clear DailyFree CD",
      function = () =>
      {
        // Uses the manager captured by the provider listener in Start, so that listener must have
        // run before this entry is chosen.
        magicManager.GetDailyCooldown().SetLastClaim(90000);
      }
    });
  }
}
