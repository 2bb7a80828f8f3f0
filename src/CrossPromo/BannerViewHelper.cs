/*
 * Builds the UI slot for one cross-promo placement and hands it to a view object chosen by the
 * promo type. Show creates a named slot GameObject, picks one IBannerAttacher implementation for
 * the type, and calls its Setup with the parent object, slot, banners, zone and a callback set.
 * The callback set depends on whether the type is an ad-network type. Every callback publishes a
 * LogEvent on EventBus.Instance tagged with the placement zone captured when the set was built. Ad
 * view and ad failure also publish AdsView or AdsFailed.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.AdMob;
using Jalbelio.FAN;
using Jalbelio.Events;
using static Jalbelio.Events.XPromoChannel;

namespace CrossPromo
{
	/// <summary>
	/// Holds only static helpers; the public constructor does no work.
	/// </summary>
	public class BannerViewHelper : MHModel
	{
		public BannerViewHelper()
		{

		}


		/// <summary>
		/// Returns the configured view, or null when the parent is missing. Throws UnityException
		/// for an unrecognised type.
		/// </summary>
		public static IBannerAttacher Show(GameObject parentBannerGO, MHxPromo.Type type, List<Banner> banners, string slotName, MHxPromo.PlacementZone placementZone)
		{

			// The slot is created before validation, so each early exit below must destroy it to
			// avoid leaving an orphan object in the scene.
			GameObject slotGo = CreateGameObject(slotName);


			if (parentBannerGO == null)
			{
				Debug.LogError("BannerViewHelper show - parentBannerGO is null");
				GameObject.Destroy(slotGo);
				return null;
			}

			if (slotGo == null)
			{
				Debug.LogError("BannerViewHelper show - slotGo is null");
				return null;
			}

			IBannerAttacher viewHelper;

			// Set only for ad-network types; it chooses the ad callback set, whose handlers get
			// just the banner, instead of the promo set, which also gets version, zone and pressed
			// text.
			bool isAd = false;
			if (type == MHxPromo.Type.BANNER)
			{
				viewHelper = new TypeBannerView();
			}
			else if (type == MHxPromo.Type.FLOATING_BANNER)
			{
				viewHelper = new TypeFloatingBannerView();
			}
			else if (type == MHxPromo.Type.INTERSTITIAL || type == MHxPromo.Type.TRIPPLE_INTERSTITIAL || type == MHxPromo.Type.MOBILE_SALE)
			{
				// Plain interstitial, triple interstitial and mobile sale all share one
				// interstitial view.
				viewHelper = new TypeInterstitialView();
			}
			else if (type == MHxPromo.Type.APPLOVIN_INTERSTITIAL)
			{
				// AppLovin, AdMob and FAN interstitials all use the same ad interstitial view.
				viewHelper = new TypeInterstitialAdView();
				isAd = true;
			}
			else if (type == MHxPromo.Type.DIRECT_BUTTON)
			{
				viewHelper = new TypeDirectButtonView();
			}
			else if (type == MHxPromo.Type.ADMOB_BANNER)
			{
				viewHelper = new TypeAdMobBannerView();
				isAd = true;
			}
			else if (type == MHxPromo.Type.ADMOB_INTERSTITIAL)
			{
				viewHelper = new TypeInterstitialAdView();
				isAd = true;
			}
			else if (type == MHxPromo.Type.FAN_BANNER)
			{
				viewHelper = new TypeAdFANBannerView();
				isAd = true;
			}
			else if (type == MHxPromo.Type.FAN_INTERSTITIAL)
			{
				viewHelper = new TypeInterstitialAdView();
				isAd = true;
			}
			else if (type == MHxPromo.Type.FAN_NATIVE_BUTTON)
			{
				viewHelper = new AdFANNativeButton();
				isAd = true;
			}
			else
			{
				// The slot is destroyed before throwing, so a bad type leaves nothing behind.
				GameObject.Destroy(slotGo);
				throw new UnityException("Unknown xpromo type - Show " + type);
			}

			if (viewHelper != null)
			{
				if (isAd)
				{
					// Setup receives the slot created above, and every event it raises through the
					// callbacks carries this placementZone.
					viewHelper.Setup(parentBannerGO, slotGo, slotName, banners, placementZone, CreateAdCallbacks(placementZone));
				}
				else
				{
					viewHelper.Setup(parentBannerGO, slotGo, slotName, banners, placementZone, CreateCallbacks(placementZone));
				}
			}

			return viewHelper;
		}

		static GameObject CreateGameObject(string slotName)
		{
			// The slot is named after slotName and gets a RectTransform, so it is a UI object. It
			// also gets an Insertable whose only label is that same name.
			GameObject slotGo = new GameObject(slotName);
			slotGo.AddComponent<RectTransform>();
			Insertable insertable = slotGo.AddComponent<Insertable>();
			insertable.labels = new string[] { slotName };

			return slotGo;
		}

		/// <summary>
		/// Ad click events send an empty target and ZoneTextPressed.NONE, and all ad events leave
		/// version and zone empty, because the ad handlers receive no version or zone.
		/// </summary>
		static MHxPromoCallback CreateAdCallbacks(MHxPromo.PlacementZone placementZone)
		{
			return new MHxPromoCallback()
			{
				onAdClick = (banner)=>
				{
					EventBus.Instance.Publish(new LogEvent()
					{
						eventType = EventType.CLICK,
						target = string.Empty,
						placementZone = placementZone,
						banner = banner.slug,
						version = string.Empty,
						zone = string.Empty,
						zoneTextPressed = ZoneTextPressed.NONE
					});
				},
				onAdView = (banner)=>
				{
					Logger.Info("onAdView onAdView" + placementZone);

					EventBus.Instance.Publish(new LogEvent()
					{
						eventType = EventType.VIEW,
						placementZone = placementZone,
						banner = banner.slug,
						version = string.Empty,
						zone = string.Empty
					});

					// AdsView is published after the view LogEvent. Any exception raised while
					// publishing it is logged and swallowed, so the callback itself does not
					// throw.
					try
					{
						EventBus.Instance.Publish(new AdsView(placementZone));
					}
					catch (System.Exception ex)
					{
						Debug.LogException(ex);
					}
				},
				onAdClose = (banner)=>
				{
					EventBus.Instance.Publish(new LogEvent()
					{
						eventType = EventType.CLOSE,
						placementZone = placementZone,
						banner = banner.slug,
						version = string.Empty,
						zone = string.Empty
					});
				},
				onAdFail = (banner)=>
				{
					EventBus.Instance.Publish(new LogEvent()
					{
						eventType = EventType.FAIL,
						placementZone = placementZone,
						banner = banner.slug,
						version = string.Empty,
						zone = string.Empty
					});

					// Same guard as for AdsView: if publishing AdsFailed fails, the FAIL LogEvent
					// has already gone out and the exception is only logged.
					try
					{
						EventBus.Instance.Publish(new AdsFailed(placementZone));
					}
					catch (System.Exception ex)
					{
						Debug.LogException(ex);
					}
				}
			};
		}

		/// <summary>
		/// Callbacks for non-ad promo views. A null version gives an empty version slug and
		/// isMissOut false, and a null zone gives an empty zone name. isSale is true only when
		/// banner.type is MOBILE_SALE.
		/// </summary>
		static MHxPromoCallback CreateCallbacks(MHxPromo.PlacementZone placementZone)
		{
			return new MHxPromoCallback()
			{
				onClick = (banner, version, zone, textItemPressed)=>
				{
					string target = string.Empty;

					// The click target comes from the clicked zone when there is one, otherwise
					// from the banner. Within that source, a non-empty bundle_id wins over url.
					// For example, a zone with an empty bundle_id and url "u" gives target "u"
					// even if the banner has a bundle_id. If both are null or empty, the target
					// stays empty.
					if (zone == null)
					{
						if (banner.bundle_id != null && banner.bundle_id != string.Empty)
						{
							target = banner.bundle_id;
						}
						else if (banner.url != null && banner.url != string.Empty)
						{
							target = banner.url;
						}
					}
					else
					{
						if (zone.bundle_id != null && zone.bundle_id != string.Empty)
						{
							target = zone.bundle_id;
						}
						else if (zone.url != null && zone.url != string.Empty)
						{
							target = zone.url;
						}
					}

					EventBus.Instance.Publish(new LogEvent()
					{
						eventType = EventType.CLICK,
						target = target,
						placementZone = placementZone,
						banner = banner.slug,
						version = version != null ? version.slug : string.Empty,
						zone = zone != null ? zone.name : string.Empty,
						zoneTextPressed = textItemPressed,
						isSale = banner.type == MHxPromo.Type.MOBILE_SALE,
						isMissOut = version != null ? version.isMissOut : false,
					});


				},
				onView = (banner, version, zone)=>
				{
					
					EventBus.Instance.Publish(new LogEvent()
					{
						eventType = EventType.VIEW,
						placementZone = placementZone,
						banner = banner.slug,
						version = version != null ? version.slug : string.Empty,
						zone = zone != null ? zone.name : string.Empty,
						isSale = banner.type == MHxPromo.Type.MOBILE_SALE,
						isMissOut = version != null ? version.isMissOut : false,
					});
				},
				onClose = (banner, version, zone)=>
				{
					
					EventBus.Instance.Publish(new LogEvent()
					{
						eventType = EventType.CLOSE,
						placementZone = placementZone,
						banner = banner.slug,
						version = version != null ? version.slug : string.Empty,
						zone = zone != null ? zone.name : string.Empty,
						isSale = banner.type == MHxPromo.Type.MOBILE_SALE,
						isMissOut = version != null ? version.isMissOut : false,
					});
				},
				onFail = (banner, version, zone)=>
				{
					EventBus.Instance.Publish(new LogEvent()
					{
						eventType = EventType.FAIL,
						placementZone = placementZone,
						banner = banner.slug,
						version = version != null ? version.slug : string.Empty,
						zone = zone != null ? zone.name : string.Empty,
						isSale = banner.type == MHxPromo.Type.MOBILE_SALE,
						isMissOut = version != null ? version.isMissOut : false,
					});
				}
			};
		}

		/// <summary>
		/// Builds the same view, click and fail events as CreateCallbacks, using the same target
		/// rule. It sets no close handler.
		/// </summary>
		static MHxPromoCallback CreateButtonCallbacks(MHxPromo.PlacementZone placementZone)
		{
			return new MHxPromoCallback()
			{

				onView = (banner, version, zone)=>
				{
					EventBus.Instance.Publish(new LogEvent()
					{
						eventType = EventType.VIEW,
						placementZone = placementZone,
						banner = banner.slug,
						version = version != null ? version.slug : string.Empty,
						zone = zone != null ? zone.name : string.Empty,
						isSale = banner.type == MHxPromo.Type.MOBILE_SALE,
						isMissOut = version != null ? version.isMissOut : false,
					});
				},
				onClick = (banner, version, zone, textItemPressed)=>
				{
					string target = string.Empty;

					if (zone == null)
					{
						if (banner.bundle_id != null && banner.bundle_id != string.Empty)
						{
							target = banner.bundle_id;
						}
						else if (banner.url != null && banner.url != string.Empty)
						{
							target = banner.url;
						}
					}
					else
					{
						if (zone.bundle_id != null && zone.bundle_id != string.Empty)
						{
							target = zone.bundle_id;
						}
						else if (zone.url != null && zone.url != string.Empty)
						{
							target = zone.url;
						}
					}

					EventBus.Instance.Publish(new LogEvent()
					{
						eventType = EventType.CLICK,
						target = target,
						placementZone = placementZone,
						banner = banner.slug,
						version = version != null ? version.slug : string.Empty,
						zone = zone != null ? zone.name : string.Empty,
						zoneTextPressed = textItemPressed,
						isSale = banner.type == MHxPromo.Type.MOBILE_SALE,
						isMissOut = version != null ? version.isMissOut : false,
					});
				},
				onFail = (banner, version, zone)=>
				{
					// Fail events carry no target or pressed-text value, only the banner, version
					// and zone identifiers.
					EventBus.Instance.Publish(new LogEvent()
					{
						eventType = EventType.FAIL,
						placementZone = placementZone,
						banner = banner.slug,
						version = version != null ? version.slug : string.Empty,
						zone = zone != null ? zone.name : string.Empty,
						isSale = banner.type == MHxPromo.Type.MOBILE_SALE,
						isMissOut = version != null ? version.isMissOut : false
					});
				}
			};
		}
	}
}
