namespace MHxPromo
{
    /// <summary>
    /// Where a promotion is placed. The values are CrossPromo.MHxPromo.PlacementZone, the same enum
    /// as the files reach it inside CrossPromo; the name is the one slots, referrers and tracking use.
    /// </summary>
    public class PlacementZone : EnumBase<PlacementZone, int>
    {
        public static readonly CrossPromo.MHxPromo.PlacementZone UNKNOWN = new CrossPromo.MHxPromo.PlacementZone(0, "unknown");
        public static readonly CrossPromo.MHxPromo.PlacementZone INTERSTITIAL_START_APP = new CrossPromo.MHxPromo.PlacementZone(1, "interstitial_start_app");
        public static readonly CrossPromo.MHxPromo.PlacementZone INTERSTITIAL_BEFORE_NAGGING = new CrossPromo.MHxPromo.PlacementZone(2, "interstitial_before_nagging");
        public static readonly CrossPromo.MHxPromo.PlacementZone INTERSTITIAL_BEFORE_ROUND_SP = new CrossPromo.MHxPromo.PlacementZone(3, "interstitial_before_round_sp");
        public static readonly CrossPromo.MHxPromo.PlacementZone INTERSTITIAL_AFTER_SHOP_CLOSED = new CrossPromo.MHxPromo.PlacementZone(4, "interstitial_after_shop_closed");
        public static readonly CrossPromo.MHxPromo.PlacementZone INTERSTITIAL_AFTER_MAGIC_FREE = new CrossPromo.MHxPromo.PlacementZone(5, "interstitial_after_magic_free");
        public static readonly CrossPromo.MHxPromo.PlacementZone BANNER_IN_ROUND = new CrossPromo.MHxPromo.PlacementZone(6, "banner_in_round");

        protected PlacementZone(int value, string name) : base(value, name) { }
    }
}
