// Stand-in for the Soomla store SDK (Soomla.Store), written for this project to run the game under
// .NET: the catalog types the game hands to the store.
using System.Collections.Generic;
using System.Globalization;

namespace Soomla.Store
{
    /// <summary>
    /// The catalog a game gives the store at initialization.
    /// </summary>
    public interface IStoreAssets
    {
        VirtualCurrencyPack[] GetCurrencyPacks();
    }

    public abstract class VirtualItem
    {
        public string Name;
        public string ItemId;

        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            ItemId = itemId;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId)
        {
        }
    }

    public abstract class VirtualGood : VirtualItem
    {
        protected VirtualGood(string name, string description, string itemId) : base(name, description, itemId)
        {
        }
    }

    public class VirtualCategory
    {
        public VirtualCategory(string name, List<string> goodItemIds)
        {
        }
    }

    public abstract class PurchaseType
    {
    }

    /// <summary>
    /// Bought from the app store, as the product productId at the given price.
    /// </summary>
    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(productId, price);
        }
    }

    /// <summary>
    /// A store product; the store fills the market fields (localized price, currency, title) when
    /// it refreshes its items.
    /// </summary>
    public class MarketItem
    {
        public string ProductId;
        public double Price;
        public string MarketPriceAndCurrency;
        public string MarketCurrencyCode;
        public string MarketTitle;

        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }

        internal void Refresh(string title)
        {
            MarketPriceAndCurrency = "$" + Price.ToString("0.00", CultureInfo.InvariantCulture);
            MarketCurrencyCode = "USD";
            MarketTitle = title;
        }
    }

    /// <summary>
    /// An amount of a currency, sold for the given purchase type.
    /// </summary>
    public class VirtualCurrencyPack : VirtualItem
    {
        public PurchaseType PurchaseType;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }
}
