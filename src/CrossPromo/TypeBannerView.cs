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
				// Assumes versions has an entry per banner; a banner that is not an MHBanner gets
				// no version, so this index can run past the end.
				for ( int i = 0 ; i < banners.Count ; i++ ) {
					callbacks.onView(banners[i], versions[i], null);
				}
			}
		}
    }
}
