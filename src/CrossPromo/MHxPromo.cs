/*
 * Defines the promotion kinds as a closed set of EnumBase values, each pairing a fixed integer
 * with a lower-case name, plus a predicate that groups the full-screen kinds. PlacementZone
 * narrows the global class of the same name, and its Parse defers to the base parse and casts the
 * result. Type is sealed with a private constructor, so the twelve static instances are the only
 * Types that exist.
 */
namespace CrossPromo
{
    /// <summary>
    /// The kinds of promotion and their placements, by name (lower case, as data and tracking use them).
    /// </summary>
    public static class MHxPromo
    {
        public sealed class Type : EnumBase<Type, int>
        {
            /// <summary>
            /// Values run 1 to 12 with no gaps, and each name is its field name in lower case.
            /// </summary>
            public static readonly Type BANNER = new Type(1, "banner");
            public static readonly Type FLOATING_BANNER = new Type(2, "floating_banner");
            public static readonly Type INTERSTITIAL = new Type(3, "interstitial");
            public static readonly Type TRIPPLE_INTERSTITIAL = new Type(4, "tripple_interstitial");
            public static readonly Type MOBILE_SALE = new Type(5, "mobile_sale");
            public static readonly Type APPLOVIN_INTERSTITIAL = new Type(6, "applovin_interstitial");
            public static readonly Type DIRECT_BUTTON = new Type(7, "direct_button");
            public static readonly Type ADMOB_BANNER = new Type(8, "admob_banner");
            public static readonly Type ADMOB_INTERSTITIAL = new Type(9, "admob_interstitial");
            public static readonly Type FAN_BANNER = new Type(10, "fan_banner");
            public static readonly Type FAN_INTERSTITIAL = new Type(11, "fan_interstitial");
            public static readonly Type FAN_NATIVE_BUTTON = new Type(12, "fan_native_button");

            /// <summary>
            /// The types an interstitial modal shows.
            /// </summary>
            public bool IsInterstitial()
            {
                // Reference comparison is enough because only the static instances exist. BANNER,
                // FLOATING_BANNER, DIRECT_BUTTON, ADMOB_BANNER, FAN_BANNER and FAN_NATIVE_BUTTON
                // return false.
                return this == INTERSTITIAL || this == TRIPPLE_INTERSTITIAL || this == MOBILE_SALE
                    || this == APPLOVIN_INTERSTITIAL || this == ADMOB_INTERSTITIAL || this == FAN_INTERSTITIAL;
            }

            private Type(int value, string name) : base(value, name) { }
        }

        /// <summary>
        /// The placements, declared on the global MHxPromo.PlacementZone it extends.
        /// </summary>
        public sealed class PlacementZone : global::MHxPromo.PlacementZone
        {
            /// <summary>
            /// Internal, so only this assembly can create zones of this type.
            /// </summary>
            internal PlacementZone(int value, string name) : base(value, name) { }

            public static new PlacementZone Parse(string name)
            {
                // Hides the base Parse so callers get the narrowed type. The cast succeeds when
                // the base returns an instance of this subclass or null; any other zone throws
                // InvalidCastException.
                return (PlacementZone)global::MHxPromo.PlacementZone.Parse(name);
            }
        }
    }
}
