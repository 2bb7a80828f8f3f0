// Stand-in for the Google Analytics v4 plugin's GoogleAnalyticsV4 component, written for this project:
// it sends no hit; it keeps and logs each event it is given.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public class EventHit
    {
        public string category, action, label;
        public long value;
    }

    public string trackingCode;
    public string productName;
    public string bundleIdentifier;
    public string bundleVersion;
    public readonly List<EventHit> eventHits = new List<EventHit>();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        eventHits.Add(new EventHit { category = eventCategory, action = eventAction, label = eventLabel, value = value });
        Debug.Log("GA " + trackingCode + " event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
