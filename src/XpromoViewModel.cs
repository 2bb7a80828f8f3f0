using CrossPromo;
using Jalbelio.Base;
using Jalbelio.Events;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The view of the older promotion modal: asks the cross-promotion for an interstitial banner, then
/// shows its image, which opens the banner's link when tapped.
/// </summary>
public class XpromoViewModel : MonoBehaviour
{
    public Image image;

    public void Initialize()
    {
        image.gameObject.SetActive(false);
        MHCrossPromo.GetInstance().RequestInterstitialBanner();
    }

    public void GotInterstitialBanner(XPromoChannel.AtSuccess e)
    {
        image.sprite = ImageUtil.LoadSpriteFromFile(e.bannerVersion.image);
        XPromoClickHandler link = image.GetComponent<XPromoClickHandler>();
        link.banner = e.banner;
        link.version = e.bannerVersion;
        image.gameObject.SetActive(true);
    }
}
