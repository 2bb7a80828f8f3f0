namespace Jalbelio.Events
{
    /// <summary>
    /// Base of every event and channel class; the bus dispatches on the event's runtime type.
    /// </summary>
    public class GameEvent
    {
    }
}
