using CrossPromo;
using Jalbelio.Base;

namespace Velnodor.AdSDK
{
    /// <summary>
    /// Starts cross-promotion for the module: enables it and loads the banner catalogue.
    /// </summary>
    public class MHCrossPromoManager : MHModel
    {
        public MHCrossPromoManager()
        {
            MHCrossPromo.isEnabled = true;
            MHCrossPromo.GetInstance().bannerManager.Load();
        }
    }
}
