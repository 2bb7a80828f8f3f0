using MHxPromo;
using UnityEngine;

namespace CrossPromo
{
    /// <summary>
    /// Reports a view for each banner once the slot is attached.
    /// </summary>
    public class TypeBannerView : BaseBannerAttacher
    {
        public TypeBannerView()
        {
        }

        protected override void CustomAttaches () 
        {
			base.CustomAttaches();

			if (callbacks != null && callbacks.onView != null) {
				// Setup keeps only MHBanner entries, each with its version, so versions has an
				// entry per banner.
				for ( int i = 0 ; i < banners.Count ; i++ ) {
					callbacks.onView(banners[i], versions[i], null);
				}
			}
		}
    }
}
