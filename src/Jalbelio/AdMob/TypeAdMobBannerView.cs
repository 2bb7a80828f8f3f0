namespace Jalbelio.AdMob
{
    /// <summary>
    /// The slot of an AdMob banner, which the network draws in it.
    /// </summary>
    public class TypeAdMobBannerView : CrossPromo.AdsBannerAttacher
    {
    }
}
