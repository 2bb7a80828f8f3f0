// Stand-in for the Soomla store SDK (Soomla.Store), written for this project to run the game under
// .NET: a store with no billing behind it. It holds the catalog it is given and reports its prices;
// every market purchase answers cancelled (unpaid), unless a test sets SoomlaStore.PaysForTest.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        /// <summary>
        /// Makes market purchases answer paid. Only a test sets it: nothing in the game, its
        /// settings or the host does.
        /// </summary>
        public static bool PaysForTest;

        internal static IStoreAssets assets;

        /// <summary>
        /// Takes the catalog; its market items are refreshed (OnMarketItemsRefreshFinished) on the
        /// next frame.
        /// </summary>
        public static void Initialize(IStoreAssets storeAssets)
        {
            assets = storeAssets;
            StoreEvents.Later(() =>
            {
                List<MarketItem> items = new List<MarketItem>();
                foreach (VirtualCurrencyPack pack in assets.GetCurrencyPacks())
                {
                    PurchaseWithMarket market = pack.PurchaseType as PurchaseWithMarket;
                    if (market != null)
                    {
                        market.MarketItem.Refresh(pack.Name);
                        items.Add(market.MarketItem);
                    }
                }
                StoreEvents.OnMarketItemsRefreshFinished?.Invoke(items);
            });
        }
    }

    public static class StoreInventory
    {
        /// <summary>
        /// Buys a pack of the catalog from the market; the answer comes on the next frame.
        /// </summary>
        public static void BuyItem(string itemId)
        {
            VirtualCurrencyPack pack = SoomlaStore.assets == null ? null
                : SoomlaStore.assets.GetCurrencyPacks().FirstOrDefault(p => p != null && p.ItemId == itemId && p.PurchaseType is PurchaseWithMarket);
            StoreEvents.Later(() =>
            {
                if (pack == null)
                    StoreEvents.OnUnexpectedStoreError?.Invoke("No market item " + itemId);
                else if (SoomlaStore.PaysForTest)
                    StoreEvents.OnMarketPurchase?.Invoke(pack);
                else
                    StoreEvents.OnMarketPurchaseCancelled?.Invoke(pack);
            });
        }
    }

    /// <summary>
    /// The store's answers. A hidden scene object delivers them a frame after the call.
    /// </summary>
    public class StoreEvents : MonoBehaviour
    {
        public static Action<List<MarketItem>> OnMarketItemsRefreshFinished;
        public static Action<VirtualCurrencyPack> OnMarketPurchase;
        public static Action<VirtualCurrencyPack> OnMarketPurchaseCancelled;
        public static Action<string> OnUnexpectedStoreError;

        static StoreEvents instance;

        internal static void Later(Action answer)
        {
            if (instance == null)
                instance = new GameObject("SoomlaStoreEvents").AddComponent<StoreEvents>();
            instance.StartCoroutine(NextFrame(answer));
        }

        static IEnumerator NextFrame(Action answer)
        {
            yield return null;
            answer();
        }
    }
}
