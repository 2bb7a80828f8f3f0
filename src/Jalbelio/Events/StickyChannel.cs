namespace Jalbelio.Events
{
    /// <summary>
    /// Sticky events: the bus remembers the latest one of each type and hands it to every listener
    /// that is added later, so a provider can be asked for before or after it is announced.
    /// </summary>
    public class StickyChannel : GameEvent
    {
        public string channelName = "StickyChannel";

        /// <summary>
        /// Announces the instance that answers for T; publish it with the type argument its users
        /// ask for (a base class or an interface).
        /// </summary>
        public class ProviderRequestAsync<T> : StickyChannel
        {
            public T instance;

            public ProviderRequestAsync(T instance)
            {
                this.instance = instance;
            }
        }
    }
}
