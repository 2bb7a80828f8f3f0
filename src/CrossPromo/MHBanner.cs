using System.Collections.Generic;
using UnityEngine;

namespace CrossPromo
{
    /// <summary>
    /// A house banner, drawn from one of its versions. A direct button has none: it uses a button of
    /// the screen.
    /// </summary>
    public class MHBanner : Banner
    {
        public List<MHBannerVersion> versions = new List<MHBannerVersion>();

        /// <summary>
        /// A version for the orientation, picked at random; null when there is none.
        /// </summary>
        public MHBannerVersion GetRandomVersion(MHBannerVersion.Orientation orientation)
        {
            List<MHBannerVersion> fitting = versions.FindAll(v => v.orientation == orientation);
            return fitting.Count == 0 ? null : fitting[Random.Range(0, fitting.Count)];
        }

        public override bool CanShow(MHBannerVersion.Orientation orientation)
        {
            return !IsExpired() && (type == MHxPromo.Type.DIRECT_BUTTON || versions.Exists(v => v.orientation == orientation));
        }
    }
}
