// Stand-in for the game's AdMob manager over the Google Mobile Ads SDK, written for this project:
// there is never an ad to show, so a shown interstitial fails to load.
using System;
using UnityEngine;

namespace Jalbelio.AdMob
{
    public class AdMobManager
    {
        EventHandler onFailedToLoad;

        public bool AddInterstitialCallbacks(EventHandler onLoaded, EventHandler onFailedToLoad, EventHandler onOpening, EventHandler onClosed, EventHandler onLeavingApp)
        {
            this.onFailedToLoad = onFailedToLoad;
            return true;
        }

        public void ShowInterstitial()
        {
            Debug.Log("AdMob: no interstitial to show");
            if (onFailedToLoad != null)
            {
                onFailedToLoad(this, EventArgs.Empty);
            }
        }
    }
}
