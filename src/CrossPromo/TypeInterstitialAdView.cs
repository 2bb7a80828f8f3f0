using System.Collections.Generic;

namespace CrossPromo
{
    /// <summary>
    /// An ad network's interstitial: hands the banner and the ad callbacks to the interstitial modal
    /// above the slot, which has the network show it.
    /// </summary>
    public class TypeInterstitialAdView : AdsBannerAttacher
    {
        protected override void CustomAttaches()
        {
            XPromoInterstitialModal modal = slotGO.transform.parent.GetComponentInParent<XPromoInterstitialModal>();
            if (modal != null)
            {
                modal.banners = banners;
                modal.versions = new List<MHBannerVersion>();
                modal.callbacks = callbacks;
            }
        }
    }
}
