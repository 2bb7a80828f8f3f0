/*
 * Event types for the shop, nested in ShopChannel so subscribers pick them by type on the event
 * bus. The opened and finished events carry the shop type, and the currency events are generic
 * over the Currency type. ShopHelpBubbleOpened derives from TournamentChannel instead of
 * ShopChannel.
 */
using UnityEngine;
using Jalbelio;
using Jalbelio.Events;
using Jalbelio.Currencies;
using MHIAP;

public class ShopChannel : GameEvent
{
    public string channelName = "ShopChannel";

    public class ShopModalOpened : ShopChannel
    {
        /// <summary>
        /// Set only by the two-argument constructor and null otherwise; NarrowLossShopModal passes
        /// its parent transform.
        /// </summary>
        public Transform modalParent;
        public ShopType shopType { get; private set; }

        public ShopModalOpened(ShopType shopType)
        {
            this.shopType = shopType;
        }

        public ShopModalOpened(ShopType shopType, Transform parent)
        {
            this.shopType = shopType;
            this.modalParent = parent;
        }
    }

    public class ShopModalFinished : ShopChannel
    {
        public ShopType shopType { get; private set; }
        public bool userPurchased;

        public ShopModalFinished(ShopType shopType, bool userPurchased)
        {
            this.shopType = shopType;
            this.userPurchased = userPurchased;
        }
    }

    public class CurrencyAnimationFinished<T> : ShopChannel where T : Currency
    {
        /// <summary>
        /// Defaults to true, which the parameterless constructor keeps.
        /// </summary>
        public bool closeModal = true;

        public CurrencyAnimationFinished()
        {

        }

        public CurrencyAnimationFinished(bool closeModal)
        {
            this.closeModal = closeModal;
        }
    }

    public class ShopHelpBubbleOpened : TournamentChannel
    {
        public ShopType shopType { get; private set; }

        public ShopHelpBubbleOpened(ShopType shopType)
        {
            this.shopType = shopType;
        }
    }

    public class CurrencyPackReceived<T> : ShopChannel where T : Currency
    {
        public Vector3 packPosition { get; private set; }
        /// <summary>
        /// Stays false unless the two-argument constructor sets it.
        /// </summary>
        public bool withDailyFree;

        public CurrencyPackReceived(Vector3 position)
        {
            this.packPosition = position;
        }

        public CurrencyPackReceived(Vector3 position, bool withDF)
        {
            this.packPosition = position;
            this.withDailyFree = withDF;
        }
    }
}
