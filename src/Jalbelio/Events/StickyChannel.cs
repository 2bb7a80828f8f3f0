using Jalbelio.Navigation;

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

        /// <summary>
        /// Registers the node behind the screen of that type name (null for a meta screen that only
        /// groups others). The Manager listens before the flow registers its nodes.
        /// </summary>
        public class RegisterNode : StickyChannel
        {
            public string name;
            public Node node;

            public RegisterNode(string name, Node node)
            {
                this.name = name;
                this.node = node;
            }
        }
    }
}
