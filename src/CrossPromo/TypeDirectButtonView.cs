/*
 * Attaches a direct button that already exists under parentBannerGO instead of building views.
 * Setup stores the caller's banner list unfiltered and leaves versions unset. For a non-empty
 * list, AttachView publishes the slot attach event, reports a view of the first banner with no
 * version or zone, and adds a click handler to the first Button found under parentBannerGO.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.MHResources;
using MHxPromo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CrossPromo
{
	public class TypeDirectButtonView : BaseBannerAttacher
	{
		public TypeDirectButtonView ()
		{
		}

		protected override IEnumerator AttachView ()
		{
			if (banners.Count > 0) {
				EventBus.Instance.Publish<SlotChannel.AttachGameObject>(new SlotChannel.AttachGameObject(slotGO.GetComponent<Insertable>(), slotName));


				Banner banner = banners [0];

				if (callbacks != null && callbacks.onView != null) {
					callbacks.onView(banners[0], null, null);
				}

				AttachClicks(banner, null, parentBannerGO.GetComponentInChildren<Button>().gameObject, HasAppInstalled());
			}

			yield break;
		}

		public override void Setup (GameObject parentBannerGO, GameObject slotGO, string slotName, List<Banner> banners, PlacementZone placementZone, MHxPromoCallback callbacks)
		{			
			this.parentBannerGO = parentBannerGO;
			this.slotGO = slotGO;
			this.banners = banners;
			this.placementZone = placementZone;
			this.callbacks = callbacks;
			this.slotName = slotName;

			MHModel.mono.StartCoroutine(AttachView());
		}
	}
}
