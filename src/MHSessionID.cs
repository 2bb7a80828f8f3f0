using System;
using Jalbelio.Base;

/// <summary>
/// The id of this run of the app, and how many days the user has had the app (from the first
/// launch, kept in the prefs).
/// </summary>
public static class MHSessionID
{
    const string FirstLaunchKey = "MHSessionID_first_launch";
    static string sessionId;

    public static string Get()
    {
        if (sessionId == null)
        {
            sessionId = Guid.NewGuid().ToString("N");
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
        return (DateTimeUtil.GetUnixTimestamp() - firstLaunch) / (24 * 60 * 60);
    }
}
