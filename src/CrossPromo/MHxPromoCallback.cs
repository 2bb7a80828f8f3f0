/*
 * Holds optional listener delegates that a caller fills in before passing this object to an
 * attacher's Setup. The first four receive banner, version and zone, and onClick is also told
 * which zone text was shown. The four Ad variants receive only the banner. All start null, so
 * callers check for null before invoking, as the view attachers do.
 */
using Jalbelio.Base;

namespace CrossPromo
{
    public class MHxPromoCallback : MHModel
    {   
        public delegate void OnView(Banner banner, MHBannerVersion version, MHBannerVersionZone zone);
        public delegate void OnFail(Banner banner, MHBannerVersion version, MHBannerVersionZone zone);
        public delegate void OnClick(Banner banner, MHBannerVersion version, MHBannerVersionZone zone, ZoneTextPressed textItemPressed); 
        public delegate void OnClose(Banner banner, MHBannerVersion version, MHBannerVersionZone zone);

        public OnView onView = null;
        public OnFail onFail = null;
        public OnClick onClick = null;
        public OnClose onClose = null;


		public delegate void OnAdView(Banner banner);
		public delegate void OnAdFail(Banner banner);
		public delegate void OnAdClick(Banner banner); 
		public delegate void OnAdClose(Banner banner);

		public OnAdView onAdView = null;
		public OnAdFail onAdFail = null;
		public OnAdClick onAdClick = null;
		public OnAdClose onAdClose = null;      
    }
}
