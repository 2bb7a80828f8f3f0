using Jalbelio.Events;

namespace Jalbelio.Currencies
{
    /// <summary>
    /// Requests to the holder of a currency (answered at once, through the callback) and the news
    /// of its changes.
    /// </summary>
    public class CurrenciesChannel : GameEvent
    {
        public string channelName = "CurrenciesChannel";

        public delegate void UserHasCurrency(bool hasCurrency);

        public delegate void UserAvailableCurrency(int quantity);

        /// <summary>
        /// The holder answers whether the balance is above zero.
        /// </summary>
        public class CheckAvailableCurrency<T> : CurrenciesChannel where T : Currency
        {
            public UserHasCurrency callback;

            public CheckAvailableCurrency(UserHasCurrency callback)
            {
                this.callback = callback;
            }
        }

        public class GetAvailableCurrency<T> : CurrenciesChannel where T : Currency
        {
            public UserAvailableCurrency callback;

            public GetAvailableCurrency(UserAvailableCurrency callback)
            {
                this.callback = callback;
            }
        }

        /// <summary>
        /// Adds quantity (negative: spends it); the balance never goes below zero.
        /// </summary>
        public class UpdateCurrencyQuantity<T> : CurrenciesChannel where T : Currency
        {
            public int quantity;
            public CurrencyUpdateSource source;
            public UserAvailableCurrency callback;

            public UpdateCurrencyQuantity(int quantity, CurrencyUpdateSource source, UserAvailableCurrency callback = null)
            {
                this.quantity = quantity;
                this.source = source;
                this.callback = callback;
            }
        }

        public class CurrencyQuantityHasBeenUpdated<T> : CurrenciesChannel where T : Currency
        {
            public int oldValue;
            public int newValue;
            public CurrencyUpdateSource source;

            public CurrencyQuantityHasBeenUpdated(int oldValue, int newValue, CurrencyUpdateSource source)
            {
                this.oldValue = oldValue;
                this.newValue = newValue;
                this.source = source;
            }

            public int GetDifference()
            {
                return newValue - oldValue;
            }
        }

        /// <summary>
        /// A daily free reward (T: its cooldown) was claimed with the given package.
        /// </summary>
        public class RewardWasClaimed<T> : CurrenciesChannel
        {
            public T daily;
            public MHIAP.CurrencyPackage package;

            public RewardWasClaimed(T daily, MHIAP.CurrencyPackage package)
            {
                this.daily = daily;
                this.package = package;
            }
        }
    }
}
