using Jalbelio.Events;

namespace Jalbelio.Modals
{
    /// <summary>
    /// A modal's model: its own bus, which carries the modal's ModalChannel events.
    /// </summary>
    public class Modal
    {
        public IEventBus myBus = EventBus.BusFactory();
    }
}
