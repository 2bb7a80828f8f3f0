using System.Collections.Generic;
using Jalbelio.Events;

namespace Jalbelio.Navigation
{
    /// <summary>
    /// The app's navigation map: Setup registers the node of each screen (StickyChannel.RegisterNode)
    /// and GetScreens gives, by type name, the screens each meta screen opens one after another.
    /// </summary>
    public interface IScreenFlow
    {
        void Setup(Manager nav, IEventBus bus);
        Dictionary<string, MHScreen[]> GetScreens();
    }
}
