using UnityEngine;
using Jalbelio.Base;
using Jalbelio.Events;

/// <summary>
/// Component that creates the google analytics controller.
/// </summary>
[DisallowMultipleComponent]
public class GoogleAnalyticsFather : MonoBehaviour {

	private void Start () {
        // The tracker reads GoogleAnalyticsV4 in its own Start, which runs after this method adds
        // both components.
        gameObject.AddComponent<GoogleAnalyticsTracker>();
        ConfigManager.LoadGoogleAnalyticsSettingsForCurrentProject(gameObject.AddComponent<GoogleAnalyticsV4>());
    }
}
