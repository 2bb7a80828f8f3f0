using System.Collections;

namespace Jalbelio.Events.TrackingChannel
{
    /// <summary>
    /// One tracked game event, as Google Analytics and the analytics queue receive it. extras maps
    /// TrackingManager.Extras (named as the tracking service expects) to their values.
    /// </summary>
    public class LogEvent : GameEvent
    {
        public string category;
        public string action;
        public string label;
        public long value;
        public int magic_balance;
        public int ai_level;
        public long timestamp;
        public IDictionary extras;

        public string GetGAEventToString()
        {
            return "category: " + category + ", action: " + action + ", label: " + label + ", value: " + value;
        }
    }
}
