using Jalbelio.Base;
using UnityEngine;
using Jalbelio.Events;
using Jalbelio.Events.TrackingChannel;

/// <summary>
/// Google Analytics tracker.
/// </summary>
public class GoogleAnalyticsTracker : Jalbelio.Base.MHBehaviour
{
    public GoogleAnalyticsV4 googleAnalytics;

    void Start()
    {
        base.Start();
        // Takes the component from the same GameObject; if it is missing, every event will throw.
        googleAnalytics = GetComponent<GoogleAnalyticsV4>();
        EventBus.Instance.AddListener<LogEvent>(this, AtLoggedEvent);
    }

    void OnDestroy()
    {
        // Removes all bus listeners of this object so events are not delivered to a destroyed
        // component.
        EventBus.Instance.RemoveAllListeners(this);
    }

    /// <summary>
    /// For each tracking event this method is triggered, the event data is verified and sent to Google Analytics using the plugin
    /// </summary>
    /// <param name="e"></param>
    void AtLoggedEvent(LogEvent e)
    {
        if (googleAnalytics == null)
        {
            throw new UnityException("GAT: GAV4 object not present!");
        }

        googleAnalytics.LogEvent(e.category, e.action, e.label, e.value);
    }
}
