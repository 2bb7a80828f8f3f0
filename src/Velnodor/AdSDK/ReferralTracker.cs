using System;
using System.Collections.Generic;
using CrossPromo;
using Jalbelio.Base;
using Jalbelio.Events;

namespace Velnodor.AdSDK
{
    /// <summary>
    /// Reads the install referrer (the pref "referrer") once. When a cross-promotion click brought the
    /// install, its referrer holds b, v, p, z, s_app and t_app (banner, version, placement, zone,
    /// source and target app), and the install is logged with them.
    /// </summary>
    public class ReferralTracker : MHModel
    {
        const string ReferrerKey = "referrer";
        const string TrackedKey = "referrer_tracked";

        public ReferralTracker()
        {
            string referrer = (string)MHPlayerPrefs.GetPref(PrefType.STRING, ReferrerKey, string.Empty);
            if (referrer == string.Empty || (bool)MHPlayerPrefs.GetPref(PrefType.BOOL, TrackedKey, false))
            {
                return;
            }
            MHPlayerPrefs.SetPref(PrefType.BOOL, TrackedKey, true);
            Log("install referrer:", referrer);

            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string pair in Uri.UnescapeDataString(referrer).Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    fields[pair.Substring(0, equals)] = pair.Substring(equals + 1);
                }
            }
            if (!fields.ContainsKey("b"))
            {
                return;
            }
            Func<string, string> field = key => fields.ContainsKey(key) ? fields[key] : string.Empty;
            eventBus.Publish(new XPromoChannel.LogEvent
            {
                eventType = CrossPromo.EventType.INSTALL,
                source = field("s_app"),
                target = field("t_app"),
                banner = field("b"),
                version = field("v"),
                zone = field("z"),
                placementZone = MHxPromo.PlacementZone.Parse(field("p")) ?? MHxPromo.PlacementZone.UNKNOWN
            });
        }
    }
}
