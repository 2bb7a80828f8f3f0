/*
 * Declares a CrossPromo banner type that adds nothing to AdBanner.
 */
namespace CrossPromo
{
    public class AppLovinBanner : AdBanner
    {
    }
}
