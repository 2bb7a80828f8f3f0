/*
 * Once the base view is built, reports a view of each kept banner with its paired version and no
 * zone, if onView is set.
 */
using Jalbelio.Base;
using UnityEngine;
using Jalbelio.MHResources;
using Jalbelio.Events;
using MHxPromo;

namespace CrossPromo
{
    public class TypeFloatingBannerView : BaseBannerAttacher
    {
        public TypeFloatingBannerView()
        {
        }

		protected override void CustomAttaches () 
		{
			base.CustomAttaches();

			if (callbacks != null && callbacks.onView != null) {
				for ( int i = 0 ; i < banners.Count ; i++ ) {
					callbacks.onView(banners[i], versions[i], null);
				}
			}
		}
    }
}
