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
            return GetDefaultLabel(type.Name, placementZone.Name);
        }

        /// <summary>
        /// The label of the slot's type and zone, the same as for the type and zone themselves.
        /// </summary>
        public static string GetDefaultLabel(XPromoSlot slot)
        {
            return GetDefaultLabel(slot.typeString, slot.placementZoneString);
        }

        static string GetDefaultLabel(string type, string placementZone)
        {
            return "xpromo_" + type + "_" + placementZone;
        }
    }
}
