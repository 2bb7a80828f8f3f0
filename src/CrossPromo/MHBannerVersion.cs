using System.Collections.Generic;

namespace CrossPromo
{
    /// <summary>
    /// One look of a house banner for one screen orientation: its image, background and zones.
    /// Colours are html colours; "" means none.
    /// </summary>
    public class MHBannerVersion
    {
        public enum Orientation
        {
            PORTRAIT,
            LANDSCAPE
        }

        public string slug = string.Empty;
        public Orientation orientation;
        public string image = string.Empty;
        public string backgroundColor = string.Empty;
        public string backgroundGradientStart = string.Empty;
        public string backgroundGradientEnd = string.Empty;
        public List<MHBannerVersionZone> zones = new List<MHBannerVersionZone>();

        /// <summary>
        /// Set while shown when a zone closes the modal (the player misses the offer by closing).
        /// </summary>
        public bool isMissOut;
    }
}
