/*
 * Runs an interstitial cross-promo modal for banners paired by index with their versions. On show
 * it marks versions holding a modal-closing zone as miss-out, then the first banner's type picks
 * the path: an AppLovin, AdMob or FAN banner goes to that network with the close button hidden,
 * and any other type stays as the modal's own content. View callbacks run shortly after show;
 * Close, reached from the close button or the overlay, publishes XPromoClosed, finishes the view
 * and runs the close callbacks. The network handlers report view, click, close and failure through
 * the callbacks object and finish the modal when the ad is closed.
 */
using Jalbelio;
using Jalbelio.AdMob;
using Jalbelio.Base;
using Jalbelio.Events;
using static Jalbelio.Events.ModalChannel;
using static Jalbelio.Events.StickyChannel;
using static Jalbelio.Events.XPromoChannel;
using Jalbelio.FAN;
using Jalbelio.Modals;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CrossPromo
{
	public class XPromoInterstitialModal : MHBehaviour, IModalEventListener 
	{
		public MHxPromoCallback callbacks = null;
		/// <summary>
		/// Banners and versions pair by index: callbacks get banners[i] with versions[i], and
		/// banners past the end of versions are skipped.
		/// </summary>
		public List<Banner> banners;
		public List<MHBannerVersion> versions;

		/// <summary>
		/// Set in AtModalAttach; the show, close and ad handlers all use it, so attach has to come
		/// first.
		/// </summary>
		protected ModalViewModel myModalView;

		public void AtModalAttach(AtModalAttach e)
		{
			myModalView = e.modalViewModel;
			myModalView.ShowCloseButton();
		}

		//Start showing and animation - my data has been inserted
		public void AtModalShow(AtModalShow e) 
		{
			bool isMissOut = false;

			if (versions != null && versions.Count > 0)
			{
				foreach (MHBannerVersion version in versions)
				{
					// The break leaves only the inner loop, so every version is still checked and
					// each one with a closeModal zone is marked.
					foreach (MHBannerVersionZone zone in version.zones)
					{
						if (zone.closeModal)
						{
							version.isMissOut = true;
							isMissOut = true;
							break;
						}
					}
				}

				// With any closeModal zone present the close button is hidden; a click on such a
				// zone closes the modal through AtModalClickClose in the click handler instead.
				if (isMissOut)
				{
					myModalView.HideCloseButton();
				}
			}

			if (banners != null && banners.Count > 0)
			{
                EventBus.Instance.Publish<XPromoOpened>(new XPromoOpened());

                // Only banners[0] decides the ad network; for these three types the close button
                // is hidden and the modal is left to close through the network's events below.
                if (banners[0] is AppLovinBanner)
				{
					myModalView.HideCloseButton();
                    Debug.Log("Interstitial show AppLovinBanner");
					AppLovin.SetUnityAdListener(this.gameObject.name);
					AppLovin.ShowInterstitial();
				}
				else if(banners[0] is AdMobInterstitial)
				{
					myModalView.HideCloseButton();
					AddAdMobCallbacksAndShow();
				}
				else if(banners[0] is AdFANInterstitial)
				{
					myModalView.HideCloseButton();
					AddAdFANCallbacksAndShow();
				}
				
			}
			else
			{
				this.Log("No interstitials to display in modal!");
			}
		
			// Started for every banner type, ad networks included.
			StartCoroutine(RunViewCallbacks());
			
		}		

		public void AtModalClickOverlay(AtModalClickOverlay e)
		{
			Close();
		}
		
		public void AtModalClickClose(AtModalTouchClose e)
		{
			Close();
		}

		public void Close()
		{
			// Each step sits in its own try block, so an exception while publishing or finishing
			// is logged and the later steps, down to the close callbacks, still run.
			try
			{
				// XPromoClosed names only banners[0] with versions[0], and is skipped when either
				// list is empty.
				if(banners != null && banners.Count > 0 && versions != null && versions.Count > 0)
				{
					EventBus.Instance.Publish<XPromoClosed>(new XPromoClosed(banners[0], versions[0]));
				}
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			
			try
			{
				myModalView.Finish();
				myModalView.node.AfterExitAnimationFinished();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}

			try
			{
				RunCloseCallbacks();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}
		
		public void AtModalHide(AtModalHide e)
		{

		}

		public void AtModalDetach(AtModalDetach e)
		{

		}

		public void AtModalEnter(AtModalEnter e)
		{
			// Reports the enter animation as finished as soon as the enter event arrives, with no
			// animation of its own.
			myModalView.node.AfterEnterAnimationFinished();
		}
		
		public void AtModalExit(AtModalExit e)
		{
			myModalView.node.AfterExitAnimationFinished();
		}

		public void AtModalInAnimationFinished(AtModalInAnimationFinished e)
		{
		}

		public void AtModalOutAnimationFinished(AtModalOutAnimationFinished e)
		{

		}

		IEnumerator RunViewCallbacks()
		{
			// With either list empty or no onView callback the coroutine ends at once, without the
			// wait.
			if(banners != null && banners.Count > 0 && versions != null && versions.Count > 0 && callbacks != null && callbacks.onView != null)
			{
				// this needs to happen shortly after when modal has been added, but not before first banner has been added
				yield return new WaitForSeconds(0.1f);

				// Example: three banners and two versions call onView for indices 0 and 1 only;
				// the zone argument is null in every call here.
				for(int i = 0; i < banners.Count; i++)
				{
					if (i < versions.Count)
					{
						callbacks.onView.Invoke(banners[i], versions[i], null);
					}
				}
			}
		}
		
		void RunCloseCallbacks()
		{
			if(banners != null && banners.Count > 0 && versions != null && versions.Count > 0 && callbacks != null && callbacks.onClose != null)
			{
				// Same pairing as RunViewCallbacks but without the wait; it runs last in Close.
				for(int i = 0; i < banners.Count; i++)
				{
					if (i < versions.Count)
					{
						callbacks.onClose(banners[i], versions[i], null);
					}
				}
			}
		}
		
		/// <summary>
		/// Receives the events named by the AppLovin listener set up in AtModalShow; as in the AdMob
		/// and FAN handlers, a callback that is not set is skipped.
		/// </summary>
		void onAppLovinEventReceived(string ev)
		{
			Debug.Log("onAppLovinEventReceived ev" + ev);
			
			// Events that arrive while there are no banners are dropped, unknown names included.
			if(banners != null && banners.Count > 0)
			{
				switch(ev)
				{
					case "DISPLAYED":
					case "DISPLAYEDINTER":
						if (callbacks != null && callbacks.onAdView != null)
						{
							callbacks.onAdView(banners[0]);
						}
						break;
					case "HIDDEN":
					case "HIDDENINTER":
						if (callbacks != null && callbacks.onAdClose != null)
						{
							callbacks.onAdClose(banners[0]);
						}
						// On hide the onAdClose callback runs before Finish, and the next
						// interstitial is preloaded afterwards.
						myModalView.Finish();

						if (banners[0].type != MHxPromo.Type.MOBILE_SALE) // for the sale banner we will issue this event once the purchase has completed
						{
							EventBus.Instance.Publish<XPromoClosed>(new XPromoClosed(banners[0], null));
						}
						
						AppLovin.PreloadInterstitial();
						break;
					case "CLICKED":
						if (callbacks != null && callbacks.onAdClick != null)
						{
							callbacks.onAdClick(banners[0]);
						}
						break;
					case "LOADFAILED":
					case "LOADINTERFAILED":
						// Here the modal is finished before onAdFail runs, the reverse of the
						// order in the hidden case above.
						myModalView.Finish();
						if (callbacks != null && callbacks.onAdFail != null)
						{
							callbacks.onAdFail(banners[0]);
						}
						break;
					case "LOADED":
					case "LOADEDINTER":
					case "VIDEOBEGAN":
					case "VIDEOSTOPPED":
					case "REWARDAPPROVED":
					case "REWARDOVERQUOTA":
					case "REWARDREJECTED":
					case "REWARDTIMEOUT":
						//not handled
						break;
					// Any event name not listed above is logged as an error; the listed ones from
					// LOADED down are ignored.
					default:
						Debug.LogError("onAppLovinEventReceived ev" + ev);
						break;
				}
			}
		}

        void AddAdMobCallbacksAndShow()
        {
            // The listener gets the AdMob manager instance from a ProviderRequestAsync event; the
            // first argument to AddInterstitialCallbacks is passed as null.
            EventBus.Instance.AddListener<ProviderRequestAsync<AdMobManager>>(this,
				e => 
				{
					// When the callbacks can't be added the ad is not shown and the modal is
					// finished, since its close button was already hidden in AtModalShow.
					if (e.instance.AddInterstitialCallbacks(
					null,
					OnAdFailedToLoad,
					OnAdOpening,
					OnAdClosed,
					OnAdLeavingApp))
					{
						e.instance.ShowInterstitial();
					}
					else
					{
						myModalView.Finish();
						Debug.LogError("Could not add callbacks to interstitial ad (admob), hiding modal!");
					}
				}
			);
        }

        void AddAdFANCallbacksAndShow()
        {
			this.Log("AddAdFANCallbacksAndShow");
			EventBus.Instance.AddListener<ProviderRequestAsync<FANManager>>(this,
				e => 
				{
					if (e.instance.AddInterstitialCallbacks(
					null,
					OnAdFailedToLoad,
					OnAdOpening,
					OnAdClosed,
					OnAdLeavingApp))
					{
						this.Log("AddAdFANCallbacksAndShow ShowInterstitial");
						e.instance.ShowInterstitial(gameObject);
					}
					else
					{
						myModalView.Finish();
						Debug.LogError("Could not add callbacks to interstitial ad (fan), hiding modal!");
					}
				}
			);
        }

		/// <summary>
		/// Each ad handler hands its work to Loom.DispatchToMainThread, so callbacks, Finish and
		/// event publishing run through Unity's main thread; this one only reports through onAdFail
		/// and does not finish the modal.
		/// </summary>
		void OnAdFailedToLoad(object sender, EventArgs args)
		{
			Loom.DispatchToMainThread(
			() =>
			{
				if (callbacks != null && callbacks.onAdFail != null && banners != null && banners.Count > 0)
				{
					callbacks.onAdFail(banners[0]);
				}
			}, false, true);
		}

		void OnAdOpening(object sender, EventArgs args)
		{
			Loom.DispatchToMainThread(
			() =>
			{
				if (callbacks != null && callbacks.onAdView != null && banners != null && banners.Count > 0)
				{
					callbacks.onAdView(banners[0]);
				}
			}, false, true);
		}

		void OnAdClosed(object sender, EventArgs args)
		{
			Loom.DispatchToMainThread(
			() =>
			{
				if (callbacks != null && callbacks.onAdClose != null && banners != null && banners.Count > 0)
				{
					callbacks.onAdClose(banners[0]);
				}

				// Finish runs whether or not an onAdClose callback is set.
				myModalView.Finish();

				if (banners[0].type != MHxPromo.Type.MOBILE_SALE) // for the sale banner we will issue this event once the purchase has completed
				{
					EventBus.Instance.Publish<XPromoClosed>(new XPromoClosed(banners[0], null));
				}
			}, false, true);
		}

		/// <summary>
		/// Leaving the app for the ad counts as a click and goes to onAdClick.
		/// </summary>
		void OnAdLeavingApp(object sender, EventArgs args)
		{
			Loom.DispatchToMainThread(
			() =>
			{
				if (callbacks != null && callbacks.onAdClick != null && banners != null && banners.Count > 0)
				{
					callbacks.onAdClick(banners[0]);
				}
			}, false, true);
		}

	}
}
