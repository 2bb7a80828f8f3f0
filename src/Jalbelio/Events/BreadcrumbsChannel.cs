namespace Jalbelio.Events
{
    /// <summary>
    /// Steps of the user's way through the app, each with the time since the one before.
    /// </summary>
    public class BreadcrumbsChannel : GameEvent
    {
        public string channelName = "BreadcrumbsChannel";

        public class LogEvent : BreadcrumbsChannel
        {
            public string action;
            public string label;
            public long timeSinceLastEvent;
        }
    }
}
