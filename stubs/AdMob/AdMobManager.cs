// Stand-in for the game's AdMob manager over the Google Mobile Ads SDK, written for this project:
// nothing provides one here, and there is never an ad to show.
using System;
using UnityEngine;

namespace Jalbelio.AdMob
{
    public class AdMobManager
    {
        public bool AddInterstitialCallbacks(EventHandler onLoaded, EventHandler onFailedToLoad, EventHandler onOpening, EventHandler onClosed, EventHandler onLeavingApp)
        {
            return true;
        }

        public void ShowInterstitial()
        {
            Debug.Log("AdMob: no interstitial to show");
        }
    }
}
