/*
 * Once the base view is built, walks up from slotGO's parent to the first ancestor with an
 * XPromoInterstitialModal and hands it the banners, versions and callbacks. slotGO itself is not
 * checked, and nothing happens if no ancestor has one.
 */
using Jalbelio.Base;
using Jalbelio.MHResources;
using Jalbelio.Events;
using UnityEngine;
using MHxPromo;

namespace CrossPromo
{
	public class TypeInterstitialView : BaseBannerAttacher
	{
		public TypeInterstitialView ()
		{
		}

		protected override void CustomAttaches()
		{
			base.CustomAttaches();

			Transform parent = slotGO.transform;
			while (parent != null) {
				parent = parent.parent;
				if (parent == null) {
					break;
				}
				var interstitialModal = parent.GetComponent<XPromoInterstitialModal>();
                if (interstitialModal != null) {
                    interstitialModal.banners = banners;
					interstitialModal.versions = versions;
                    interstitialModal.callbacks = callbacks;
					break;
                }
			}				
		}
	}
}
