using System.Collections.Generic;
using UnityEngine;

namespace CrossPromo
{
    /// <summary>
    /// Builds the view of a promotion or ad in its slot and releases it.
    /// </summary>
    public interface IBannerAttacher
    {
        void Setup(GameObject parentBannerGO, GameObject slotGO, string slotName, List<Banner> banners, global::MHxPromo.PlacementZone placementZone, MHxPromoCallback callbacks);
        void Release();
    }
}
