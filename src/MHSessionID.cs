using System;
using Jalbelio.Base;
using Jalbelio.Events;

/// <summary>
/// The id of this install of the app (made at the first launch and kept in the prefs; the web API
/// knows the player by it), and how many days the user has had the app (shown, as it is reckoned, in
/// the debug menu's Lifetime row).
/// </summary>
public static class MHSessionID
{
    const string SessionKey = "MHSessionID";
    const string FirstLaunchKey = "MHSessionID_first_launch";

    public static string Get()
    {
        string sessionId = (string)MHPlayerPrefs.GetPref(PrefType.STRING, SessionKey, null);
        if (sessionId == null)
        {
            sessionId = Guid.NewGuid().ToString("N");
            MHPlayerPrefs.SetPref(PrefType.STRING, SessionKey, sessionId);
        }
        return sessionId;
    }

    public static int GetUserLifetime()
    {
        if (!MHPlayerPrefs.HasKey(FirstLaunchKey))
        {
            MHPlayerPrefs.SetPref(PrefType.INT, FirstLaunchKey, DateTimeUtil.GetUnixTimestamp());
        }
        int firstLaunch = (int)MHPlayerPrefs.GetPref(PrefType.INT, FirstLaunchKey, 0);
        int lifetime = (DateTimeUtil.GetUnixTimestamp() - firstLaunch) / (24 * 60 * 60);
        EventBus.Instance.Publish(new DebugChannel.Lifetime { value = lifetime });
        return lifetime;
    }
}
