// Stand-in for the game's manager over the Facebook Audience Network SDK, written for this project:
// there is never an ad to show, so a shown interstitial fails to load.
using System;
using UnityEngine;

namespace Jalbelio.FAN
{
    public class FANManager
    {
        EventHandler onFailedToLoad;

        public bool AddInterstitialCallbacks(EventHandler onLoaded, EventHandler onFailedToLoad, EventHandler onOpening, EventHandler onClosed, EventHandler onLeavingApp)
        {
            this.onFailedToLoad = onFailedToLoad;
            return true;
        }

        public void ShowInterstitial(GameObject adHolder)
        {
            Debug.Log("FAN: no interstitial to show");
            if (onFailedToLoad != null)
            {
                onFailedToLoad(this, EventArgs.Empty);
            }
        }
    }
}
