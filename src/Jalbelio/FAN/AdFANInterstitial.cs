namespace Jalbelio.FAN
{
    /// <summary>
    /// A Facebook Audience Network interstitial.
    /// </summary>
    public class AdFANInterstitial : CrossPromo.AdBanner
    {
    }
}
