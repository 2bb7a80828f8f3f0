namespace Jalbelio.FAN
{
    /// <summary>
    /// The slot of a Facebook Audience Network banner, which the network draws in it.
    /// </summary>
    public class TypeAdFANBannerView : CrossPromo.AdsBannerAttacher
    {
    }

    /// <summary>
    /// The slot of a Facebook Audience Network native button, which the network draws in it.
    /// </summary>
    public class AdFANNativeButton : CrossPromo.AdsBannerAttacher
    {
    }
}
