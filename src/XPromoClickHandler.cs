/*
 * Handles a click on a cross-promo banner or zone. The onClick callback runs first; inside an
 * interstitial modal a closeModal zone then closes the modal and stops there. Otherwise an
 * installed app is launched through the Android package manager, or a link is opened from the zone
 * when there is one, else from the banner: a store URL with a referrer when a bundle id is set,
 * else the plain url.
 */
using Jalbelio;
using UnityEngine;
using System;
using System.Collections.Generic;
using Jalbelio.Events;
using Jalbelio.Base;
using static Jalbelio.Events.ModalChannel;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CrossPromo;

public class XPromoClickHandler : MonoBehaviour, IPointerClickHandler
{
	public MHxPromo.PlacementZone placementZone;
	public Banner banner;
	public MHBannerVersion version;
	public MHBannerVersionZone zone;
	public ZoneTextPressed zoneTextPressed;
	public MHxPromoCallback callbacks;
	public bool hasAppInstalled = false;

	public void OnPointerClick(PointerEventData data)
	{
		XpromoClicked();
	}

	protected virtual void XpromoClicked()
	{
		if (callbacks != null && callbacks.onClick != null)
		{
			callbacks.onClick(banner, version, zone, zoneTextPressed);

			var xpromoModal = GetComponentInParent<XPromoInterstitialModal>();

			// This check sits inside the callbacks test, so with no onClick callback a closeModal
			// zone falls through to the link handling below.
			if (zone != null && zone.closeModal && xpromoModal != null)
			{
				xpromoModal.AtModalClickClose(new AtModalTouchClose(false));
				return;
			}
		}

		if (hasAppInstalled)
		{
			OpenApplicationOnDevice();
		}
		else if (zone == null)
		{
			// A bundle id takes precedence over a url; with neither set nothing opens.
			if (banner.bundle_id != null && banner.bundle_id != string.Empty)
			{
				Application.OpenURL(ConfigManager.ConfigStore.Store_url_base + banner.bundle_id + "&referrer=" + getReferral(banner.bundle_id));
			}
			else if (banner.url != null && banner.url != string.Empty)
			{
				Application.OpenURL(banner.url);
			}
		}
		else
		{
			if (zone.bundle_id != null && zone.bundle_id != string.Empty)
			{
				Application.OpenURL(ConfigManager.ConfigStore.Store_url_base + zone.bundle_id + "&referrer=" + getReferral(zone.bundle_id));
			}
			else if (zone.url != null && zone.url != string.Empty)
			{
				Application.OpenURL(zone.url);
			}
		}
	}

	void OpenApplicationOnDevice()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaObject manager = activity.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject launchIntent;

		// An exception from looking up or starting the launch intent is logged and the click does
		// nothing more; the three calls above the try are outside it.
		try
		{
			if (zone == null)
			{
				launchIntent = manager.Call<AndroidJavaObject>("getLaunchIntentForPackage",banner.bundle_id);
			}
			else
			{
				launchIntent = manager.Call<AndroidJavaObject>("getLaunchIntentForPackage",zone.bundle_id);
			}

			activity.Call("startActivity",launchIntent);
		}
		catch (Exception)
		{
			Logger.Info("exception - app not found");
		}
	}

	string getReferral(string target_app)
	{
		// Example: banner slug a, no version, placement x, no zone gives b=a&v=&p=x&z=&s_app= plus
		// this app's bundle id and t_app= plus the target, then the whole string is escaped so its
		// & and = stay inside the single referrer parameter.
		List<string> referral = new List<string>();
		referral.Add("b=" + banner.slug);

		if (version != null)
		{
			referral.Add("v=" + version.slug);
		}
		else
		{
			referral.Add("v=");
		}

		if (placementZone != null)
		{
			referral.Add("p=" + placementZone.Name);
		}
		else
		{
			referral.Add("p=unknown");
		}

		if (zone != null)
		{
			referral.Add("z=" + zone.name);
		}
		else
		{
			referral.Add("z=");
		}

		referral.Add("s_app=" + ConfigManager.ConfigMain.Bundle_identifier);
		referral.Add("t_app=" + target_app);
		return Uri.EscapeDataString(string.Join("&", referral.ToArray()));
	}
}
