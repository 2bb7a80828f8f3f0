/*
 * After the base click handling, a click inside a sale interstitial buys the package unless the
 * clicked zone is set to close the modal.
 */
using Jalbelio;
using UnityEngine;
using Jalbelio.Events;
using Jalbelio.Base;
using static Jalbelio.Events.ModalChannel;
using UnityEngine.UI;
using CrossPromo;

public class SaleClickHandler : XPromoClickHandler
{
	protected override void XpromoClicked()
	{
		base.XpromoClicked();

		var saleModal = GetComponentInParent<SaleInterstitialModal>();

		if (saleModal != null)
		{
			if (zone == null || (zone != null && !zone.closeModal))
			{
				saleModal.BuyPackage();
			}
		}
	}
}
