/*
 * Declares an interstitial type that adds nothing to the CrossPromo AdBanner base.
 */
namespace Jalbelio.AdMob
{
    public class AdMobInterstitial : CrossPromo.AdBanner
    {
    }
}
