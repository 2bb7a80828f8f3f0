using System.Collections;
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.Navigation;

namespace CrossPromo
{
    /// <summary>
    /// The cross-promotion service: which banners each placement and slot may show. Enabled, and its
    /// catalogue loaded, by the cross-promotion module at app start; until then it has no banner.
    /// </summary>
    public class MHCrossPromo : MHModel
    {
        public static bool isEnabled;

        static MHCrossPromo instance;

        public BannerManager bannerManager = new BannerManager();

        public static MHCrossPromo GetInstance()
        {
            if (instance == null)
            {
                instance = new MHCrossPromo();
            }
            return instance;
        }

        public bool HasAnyValidInterstitials(global::MHxPromo.PlacementZone placementZone)
        {
            return bannerManager.GetValidBanners(placementZone, t => t.IsInterstitial()).Count > 0;
        }

        /// <summary>
        /// The type of a valid interstitial picked by chance; null when the zone has none.
        /// </summary>
        public MHxPromo.Type GetRandomInterstitialTypeForPlacement(global::MHxPromo.PlacementZone placementZone)
        {
            Banner banner = BannerManager.PickWeighted(bannerManager.GetValidBanners(placementZone, t => t.IsInterstitial()));
            return banner == null ? null : banner.type;
        }

        /// <summary>
        /// The banners a slot of the type shows in the zone, picked by chance: three different ones
        /// for a triple interstitial, else one; none when the zone has none valid.
        /// </summary>
        public List<Banner> GetBannersForSlot(MHxPromo.Type type, global::MHxPromo.PlacementZone placementZone)
        {
            List<Banner> candidates = bannerManager.GetValidBanners(placementZone, t => t == type);
            List<Banner> picked = new List<Banner>();
            int count = type == MHxPromo.Type.TRIPPLE_INTERSTITIAL ? 3 : 1;
            while (picked.Count < count && candidates.Count > 0)
            {
                Banner banner = BannerManager.PickWeighted(candidates);
                picked.Add(banner);
                candidates.Remove(banner);
            }
            return picked;
        }
    
        /// <summary>
        /// Opens an interstitial for the zone outside the screen flow, of a type picked by chance, a
        /// frame later: a modal that closes as it asks (the shop after the daily free magic) does not
        /// take it along.
        /// </summary>
        public void ShowAnyInterstitialType(global::MHxPromo.PlacementZone placementZone)
        {
            mono.StartCoroutine(ShowInterstitial(new XPromoArgs { placementZone = (MHxPromo.PlacementZone)placementZone, fromFlow = false }));
        }

        IEnumerator ShowInterstitial(XPromoArgs args)
        {
            yield return null;
            eventBus.Publish(new NavigationChannel.Open(new XPromoInterstitialScreen(Manager.ScreenType.Modal, args)));
        }

        /// <summary>
        /// Answers a frame later with an interstitial banner for no zone in particular (AtSuccess),
        /// or AtFailed when there is none.
        /// </summary>
        public void RequestInterstitialBanner()
        {
            mono.StartCoroutine(AnswerInterstitialBanner());
        }

        IEnumerator AnswerInterstitialBanner()
        {
            yield return null;
            List<Banner> banners = GetBannersForSlot(MHxPromo.Type.INTERSTITIAL, MHxPromo.PlacementZone.UNKNOWN);
            MHBanner banner = banners.Count > 0 ? banners[0] as MHBanner : null;
            if (banner == null)
            {
                eventBus.Publish(new XPromoChannel.AtFailed());
                yield break;
            }
            eventBus.Publish(new XPromoChannel.AtSuccess { banner = banner, bannerVersion = banner.GetRandomVersion(BannerManager.GetOrientation()) });
        }
    }
}
