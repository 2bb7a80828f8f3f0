using CrossPromo;

namespace Jalbelio.Events
{
    /// <summary>
    /// Cross-promotion and ad events: what a banner did (LogEvent), an interstitial opening and
    /// closing, the banner found for the older promo modal, and ad views and failures by placement.
    /// </summary>
    public class XPromoChannel : GameEvent
    {
        public string channelName = "XPromoChannel";

        /// <summary>
        /// source is set for installs only; target for clicks and installs.
        /// </summary>
        public class LogEvent : XPromoChannel
        {
            public CrossPromo.EventType eventType;
            public string target;
            public MHxPromo.PlacementZone placementZone;
            public string banner;
            public string version;
            public string zone;
            public ZoneTextPressed zoneTextPressed;
            public bool isSale;
            public bool isMissOut;
            public string source;
        }

        public class XPromoOpened : XPromoChannel
        {
        }

        public class XPromoClosed : XPromoChannel
        {
            public Banner banner;
            public MHBannerVersion version;

            public XPromoClosed(Banner banner, MHBannerVersion version)
            {
                this.banner = banner;
                this.version = version;
            }
        }

        public class AtSuccess : XPromoChannel
        {
            public Banner banner;
            public MHBannerVersion bannerVersion;
        }

        public class AtFailed : XPromoChannel
        {
        }

        public class AdsView : XPromoChannel
        {
            public MHxPromo.PlacementZone placementZone;

            public AdsView(MHxPromo.PlacementZone placementZone)
            {
                this.placementZone = placementZone;
            }
        }

        public class AdsFailed : XPromoChannel
        {
            public MHxPromo.PlacementZone placementZone;

            public AdsFailed(MHxPromo.PlacementZone placementZone)
            {
                this.placementZone = placementZone;
            }
        }
    }
}
