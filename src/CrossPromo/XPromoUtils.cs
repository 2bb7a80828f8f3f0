namespace CrossPromo
{
    public static class XPromoUtils
    {
        /// <summary>
        /// A percent of a reference length, e.g. 25 of 800 gives 200.
        /// </summary>
        public static float ConvertPercentToValue(float percent, float reference)
        {
            return percent / 100f * reference;
        }

        /// <summary>
        /// The slot label of a promotion type in a placement zone.
        /// </summary>
        public static string GetDefaultLabel(MHxPromo.Type type, global::MHxPromo.PlacementZone placementZone)
        {
            return "xpromo_" + type.Name + "_" + placementZone.Name;
        }
    }
}
