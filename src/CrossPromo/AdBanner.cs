namespace CrossPromo
{
    /// <summary>
    /// A banner that an ad network draws: it can show while in its dates.
    /// </summary>
    public abstract class AdBanner : Banner
    {
        public override bool CanShow(MHBannerVersion.Orientation orientation)
        {
            return !IsExpired();
        }
    }
}
