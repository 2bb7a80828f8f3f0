using System.Collections.Generic;

namespace CrossPromo
{
    /// <summary>
    /// Where a banner may be shown: the names of its placement zones; none listed means any.
    /// </summary>
    public class Condition
    {
        public List<string> placementZones = new List<string>();

        public bool IsMet(global::MHxPromo.PlacementZone placementZone)
        {
            return placementZones.Count == 0 || placementZones.Contains(placementZone.Name);
        }
    }
}
