using CrossPromo;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.Navigation;

namespace Velnodor.AdSDK
{
    /// <summary>
    /// Starts cross-promotion for the module: enables it, loads the banner catalogue and, once the
    /// navigation takes nodes (at its first Open), registers the interstitial's node.
    /// </summary>
    public class MHCrossPromoManager : MHModel
    {
        public MHCrossPromoManager()
        {
            MHCrossPromo.isEnabled = true;
            MHCrossPromo.GetInstance().bannerManager.Load();
            eventBus.AddListener<NavigationChannel.Open>(this, RegisterInterstitialNode);
        }

        void RegisterInterstitialNode(NavigationChannel.Open e)
        {
            eventBus.RemoveListener<NavigationChannel.Open>(this, RegisterInterstitialNode);
            eventBus.Publish(new StickyChannel.RegisterNode(typeof(XPromoInterstitialScreen).Name, new XPromoInterstitialNode()));
        }
    }
}
