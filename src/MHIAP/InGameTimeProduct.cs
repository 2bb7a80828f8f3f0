/*
 * Extra-time product: its quantity comes from the fifth SKU token, and Consume asks the tournament
 * manager provider for the local player's board and starts a narrow-loss timer of that amount.
 * Consume needs the provider to call back while the listener is being added, since the listener is
 * removed straight after.
 */
using System;
using AlraVex;
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using Jalbelio.Currencies;

namespace MHIAP {
  public class InGameTimeProduct : IAPProduct {
    public const int SKU_INDEX_EXTRA_TIME = 3;
    public const int SKU_INDEX_EXTRA_TIME_AMOUNT = 4;

    public InGameTimeProduct(string name = "") : base(name) {
      this.currencyName = CurrencyName.InGameTime;
    }

    //Never forget to remove the listener (if we do not, this class will stick in the memory)
    protected bool AtTournamentManagerCalled = false;
    /// <summary>
    /// The purchase result is not checked, so every result, including canceled, reaches the timer.
    /// </summary>
    public override void Consume(PurchaseResult purchaseResult) {
      EventBus.Instance.AddListener<ProviderRequestAsync<BaseTournamentManager>>(this, AtTournamentManager);
      EventBus.Instance.RemoveListener<ProviderRequestAsync<BaseTournamentManager>>(this, AtTournamentManager);
      if (!AtTournamentManagerCalled) {
        throw new UnityEngine.UnityException("InGameTimeProduct did not received a TournamentManager");
      }
    }

    public void AtTournamentManager(ProviderRequestAsync<BaseTournamentManager> ev) {
      AtTournamentManagerCalled = true;

      // The cast throws if the provided manager is not a TournamentManager.
      Player player = ((TournamentManager)ev.instance).GetLocalPlayer();
      if (player != null && player.gameData.board != null) {
        player.gameData.board.myBus.Publish(new BoardChannel.StartNarrowLossTimer(quantity));
      } else {
        throw new UnityEngine.UnityException("InGameTimeProduct cannot consume, no tournament started?");
      }
    }

    public int GetExtraTimeAmount() {
      return quantity;
    }

    /// <summary>
    /// Token 3 is skipped and token 4 is parsed, so "5_x_0.99_y_30" yields 30, while a SKU with
    /// fewer than five tokens returns false.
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
            case SKU_INDEX_EXTRA_TIME:
              break;
           
            case SKU_INDEX_EXTRA_TIME_AMOUNT:
              quantity = Int32.Parse(token);
              break; 
          }
          index++;
        }

        return quantity != -1; 
      } catch (System.Exception e) {
        Logger.Warn("Could not parse as InGameTimeProduct! " + e.Message);
      }
      quantity = -1;
      return false;
    }

    public static bool TryParse(string sku, string[] skuTokens, out InGameTimeProduct product) {
      if (skuTokens == null || skuTokens.Length == 0) {
        product = null;
        return false;
      }

      product = new InGameTimeProduct(sku);
      if (TryParseValues(skuTokens, out product.quantity)) {
        return true;
      }

      product = null;
      return false;
    }
  }
}
