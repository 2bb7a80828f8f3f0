// Stand-in for the game's manager over the Facebook Audience Network SDK, written for this project:
// nothing provides one here, and there is never an ad to show.
using System;
using UnityEngine;

namespace Jalbelio.FAN
{
    public class FANManager
    {
        public bool AddInterstitialCallbacks(EventHandler onLoaded, EventHandler onFailedToLoad, EventHandler onOpening, EventHandler onClosed, EventHandler onLeavingApp)
        {
            return true;
        }

        public void ShowInterstitial(GameObject adHolder)
        {
            Debug.Log("FAN: no interstitial to show");
        }
    }
}
