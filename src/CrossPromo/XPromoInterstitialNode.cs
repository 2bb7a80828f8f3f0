/*
 * Navigation node that decides whether a cross-promo interstitial may show and then builds its
 * modal. IsValid stores the args that CustomModalSetup later reads; a flow request needs cross
 * promo enabled, the banner manager initialized and a valid interstitial for the zone, plus
 * one-time gates for start-app, before-nagging and before-round zones, while a direct request
 * needs only cross promo enabled. CustomModalSetup picks the type, labels the modal and its slot,
 * and adds either the sale modal or the interstitial modal.
 */
using UnityEngine;
using System;
using Jalbelio;
using Jalbelio.Base;
using Jalbelio.Events;
using static Jalbelio.Events.ModalChannel;
using static Jalbelio.Events.XPromoChannel;
using Jalbelio.Navigation;
using static Jalbelio.Navigation.Manager;
using SlotChannel;
using CrossPromo;
using Jalbelio.Modals;

namespace CrossPromo
{
	public class XPromoInterstitialNode : Jalbelio.Navigation.Node
	{
		XPromoArgs xpromoArgs;
		/// <summary>
		/// Shared by the start-app and before-nagging zones: the first flow check of either zone
		/// clears it whether or not that check passed, so every later check of both zones fails.
		/// </summary>
		bool isStartApp = true;
		/// <summary>
		/// Cleared by the first before-round check, which itself fails, so only the second and
		/// later checks can pass.
		/// </summary>
		bool isFirstRound = true;

		public XPromoInterstitialNode()
		{
			ignoreEnterTransition = true;
			ignoreExitTransition = true;
		}
		
		public override bool IsValid(object args)
		{
			// CustomModalSetup reads this field, which is only set here, so IsValid has to run
			// before the modal is set up.
			xpromoArgs = (XPromoArgs)args;

			if (xpromoArgs.fromFlow)
			{
				bool valid = MHCrossPromo.isEnabled && MHCrossPromo.GetInstance().bannerManager.initialized && MHCrossPromo.GetInstance().HasAnyValidInterstitials(xpromoArgs.placementZone);

				if (xpromoArgs.placementZone == MHxPromo.PlacementZone.INTERSTITIAL_BEFORE_NAGGING)
				{
					valid = valid && isStartApp;
					isStartApp = false;
				}

				if (xpromoArgs.placementZone == MHxPromo.PlacementZone.INTERSTITIAL_START_APP)
				{
					valid = valid && isStartApp;
					isStartApp = false;
				}

                if (xpromoArgs.placementZone == MHxPromo.PlacementZone.INTERSTITIAL_BEFORE_ROUND_SP)
                {
                    valid = valid && !isFirstRound;
                    isFirstRound = false;
                }

				// The log names the first failing condition in check order; a failure caused only
				// by the one-time flags reaches the last branch and is logged as having no valid
				// interstitials.
				if (!valid)
				{
					if (!MHCrossPromo.isEnabled)
					{
						this.Log("xpromo failed because xpromo is disabled");
					}
					else if (!MHCrossPromo.GetInstance().bannerManager.initialized)
					{
						this.Log("xpromo failed because banner manager not initialized yet");
					}
					else
					{
						this.Log("xpromo failed because has no valid interstitials for " + xpromoArgs.placementZone);
					}
				}

				return valid;
			}
			else
			{
				return MHCrossPromo.isEnabled;
			}
		}

		public override void Attach(MHScreen screen, object args)
		{
			AttachModalWithCallback(GetResourceSlug("XPromoInterstitialPrefab"), screen);
		}
		
		public override void Deattach(MHScreen screen, object args)
		{

		}

		protected override void CustomModalSetup(GameObject go)
		{
			MHxPromo.Type xPromoType = xpromoArgs.type;

			// A flow request ignores any given type and draws one at random for the placement; a
			// direct request does so only when no type was given.
			if (xpromoArgs.fromFlow || xpromoArgs.type == null)
			{
				xPromoType = MHCrossPromo.GetInstance().GetRandomInterstitialTypeForPlacement(xpromoArgs.placementZone);
			}

			ModalInsertable insertable = go.GetComponent<ModalInsertable>();
			insertable.labels = new string[] { XPromoUtils.GetDefaultLabel(xPromoType, xpromoArgs.placementZone) };

			XPromoSlot slot = go.transform.GetComponentInChildren<XPromoSlot>();
			if (slot == null)
			{
				slot = go.AddComponent<XPromoSlot>();
			}

			slot.typeString = xPromoType.ToString();
			slot.placementZoneString = xpromoArgs.placementZone.ToString();
			slot.labels = new string[] { XPromoUtils.GetDefaultLabel(slot) };

			if (xpromoArgs != null)
			{
				// Sale banners get the sale modal; every other type gets the interstitial modal
				// with logging turned on.
				if (xPromoType == MHxPromo.Type.MOBILE_SALE)
				{
					go.AddComponent<SaleInterstitialModal>();
				}
				else
				{
					go.AddComponent<XPromoInterstitialModal>();
					go.GetComponent<XPromoInterstitialModal>().enabledLogging = true;
				}
			}
			else
			{
				this.Log("xpromoArgs is null at xpromo node ");
			}
		}

		public override string GetFeatureSlug()
		{
			return "XpromoModalsAndBanners";
		}
	}

	/// <summary>
	/// Every constructor passes false to the base screen; the third also keeps the navigation args
	/// on the screen.
	/// </summary>
	public class XPromoInterstitialScreen : MHScreen
	{
		public XPromoInterstitialScreen() : base(false)
		{
		}

		public XPromoInterstitialScreen(Jalbelio.Navigation.Manager.ScreenType screenType) : base(false, screenType)
		{
		}

		public XPromoInterstitialScreen(Jalbelio.Navigation.Manager.ScreenType screenType, object args) : base(false, screenType)
		{
			this.args = args;
		}
	}
}
