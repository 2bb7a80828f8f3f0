using Jalbelio;
using Jalbelio.Events;
using static Jalbelio.Events.ModalChannel;
using static Jalbelio.Events.XPromoChannel;
using UnityEngine;
using CrossPromo;
using SlotChannel;

namespace CrossPromo
{
	public class XPromoCloseButtonClickHandler : XPromoClickHandler
	{
		/// <summary>
		/// Replaces the base click entirely, so no click callback or redirect happens; only a
		/// closing zone inside a slot, and not inside a modal, detaches the slot and reports the
		/// close.
		/// </summary>
		protected override void XpromoClicked()
		{
			if (zone != null && zone.closeModal)
			{
				var modal = GetComponentInParent<XPromoInterstitialModal>();

				if (modal == null)
				{
					var slot = GetComponentInParent<XPromoSlot>();

					if (slot != null)
					{
						// The view's pieces go back to the pool one by one first: emptying the slot
						// sends back only its direct children, with the nested pieces inside them.
						slot.ReleaseView();

						// The first label is the one the slot was attached with, so it identifies
						// which prefab to detach.
						EventBus.Instance.Publish<DetachPrefab>(new DetachPrefab(slot.labels[0]));

						if (callbacks.onClose != null)
						{
							callbacks.onClose(banner, version, zone);	
						}
					}
				}
			}
		}
	}
}
