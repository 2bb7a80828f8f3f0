/*
 * Drives a two-step rate prompt inside a modal. It first asks whether the user likes the app. Yes
 * swaps the question text and image for the please-rate pair. A second yes opens the store page
 * and closes the modal. No at either step closes it. Each choice publishes a tracking event with
 * the step (likeUs or rateUs) and whether the user agreed. Showing the modal records in player
 * prefs that it was shown. Detaching removes every bus listener this object registered.
 */
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.Modals;
using Jalbelio.Navigation;
using UnityEngine;
using UnityEngine.UI;

namespace AlraVex
{
    public class RateViewModel : MHBehaviour, IModalEventListener
    {

        private ModalViewModel myModalView;

        /// <summary>
        /// Keeps the modal view so the button handlers and the close touch can Finish it later. The
        /// texts are built and the handlers are registered here, at attach time.
        /// </summary>
        public void AtModalAttach(ModalChannel.AtModalAttach e)
        {
            Log ("RateUs", "AtModalAttach");
            myModalView = e.modalViewModel;

            //setup text
            var doYouLikeImage   = gameObject.transform.Find("Panel/do_you_like_image");
            var pleaseRateImage   = gameObject.transform.Find("Panel/please_rate_image");
            var doYouLikeText   = gameObject.transform.Find("Panel/do_you_like_text");
            var pleaseRateText   = gameObject.transform.Find("Panel/please_rate_text");
            // Starts on the question step. Both button handlers use the activeSelf of this text
            // object as the step flag: inactive means the question step, active means the
            // please-rate step.
            pleaseRateText.gameObject.SetActive(false);

            Text headerTextComponent = doYouLikeText.GetComponent<Text>();
            // Fills the application_name placeholder of the localized string from the main config.
            // The same is done for the please-rate string below.
            headerTextComponent.text = Language.Get("DO_YOU_LIKE", new Dictionary<string,string>()
                {
                    { "application_name", ConfigManager.ConfigMain.App_name }
                });

             Text pleaseRateTextComponent = pleaseRateText.GetComponent<Text>();
             pleaseRateTextComponent.text = Language.Get("PLEASE_RATE", new Dictionary<string,string>()
             {
                 { "application_name", ConfigManager.ConfigMain.App_name }
             });



            //set button listeners
            var yesButt = transform.Find("Panel/yes_button").gameObject;
            var noButt  = transform.Find("Panel/no_button").gameObject;

            yesButt.GetComponent<Button>().onClick.AddListener(() =>
            {
                // First yes: the view swaps to the please-rate text and image and records a
                // positive likeUs event, and the modal stays open.
                if (!pleaseRateText.gameObject.activeSelf)
                {
                    doYouLikeText.gameObject.SetActive(false);
                    pleaseRateText.gameObject.SetActive(true);
                    doYouLikeImage.gameObject.SetActive(false);
                    pleaseRateImage.gameObject.SetActive(true);

                    bool rateActive = true;
                    EventBus.Instance.Publish(new NavigationChannelTournament.RateUsTracking(RateHelper.RateModalType.likeUs, rateActive));
                }
                else
                {
                    // Second yes: records a positive rateUs event, opens the store URL from the
                    // store config, then finishes the modal.
                    bool rateActive = true;
                    EventBus.Instance.Publish(new NavigationChannelTournament.RateUsTracking(RateHelper.RateModalType.rateUs, rateActive));

                    Application.OpenURL(ConfigManager.ConfigStore.GetFullStoreUrl());
                    myModalView.Finish();
                }
            });
            noButt.GetComponent<Button>().onClick.AddListener(() =>
            {
                // No always finishes the modal. The step flag only decides whether the negative
                // event is tagged likeUs or rateUs.
                if (!pleaseRateText.gameObject.activeSelf)
                {
	                bool rateActive = false;
	                EventBus.Instance.Publish(new NavigationChannelTournament.RateUsTracking(RateHelper.RateModalType.likeUs, rateActive));
	                myModalView.Finish();
                }
                else
                {
	                bool rateActive = false;
	                EventBus.Instance.Publish(new NavigationChannelTournament.RateUsTracking(RateHelper.RateModalType.rateUs, rateActive));
                    myModalView.Finish();
                }
            });
        }

        public void AtModalShow(ModalChannel.AtModalShow e)
        {
	        bool rateActive = true;
            // Stores true under the shared pref key. After this, RateUsNode.IsValid returns false
            // unless it is passed an explicit bool.
            RateHelper.SetRateModalShown(rateActive);
        }

        public void AtModalClickOverlay(ModalChannel.AtModalClickOverlay e)
        {
        }

        public void AtModalHide(ModalChannel.AtModalHide e)
        {
        }

        public void AtModalDetach(ModalChannel.AtModalDetach e)
        {
	        // Removes every bus listener this object added, all in one call.
	        EventBus.Instance.RemoveAllListeners(this);
        }

        /// <summary>
        /// Touching close finishes the modal without publishing any rate tracking event.
        /// </summary>
        public void AtModalClickClose(ModalChannel.AtModalTouchClose e)
        {
            myModalView.Finish();
        }

        public void AtModalEnter(ModalChannel.AtModalEnter e)
        {
        }

        public void AtModalExit(ModalChannel.AtModalExit e)
        {
        }

        public void AtModalInAnimationFinished(ModalChannel.AtModalInAnimationFinished e)
        {
        }

        public void AtModalOutAnimationFinished(ModalChannel.AtModalOutAnimationFinished e)
        {
            
        }
        
    }
}
