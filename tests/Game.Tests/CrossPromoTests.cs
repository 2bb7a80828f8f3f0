/*
 * Tests the cross-promotion catalogue: which banners are valid for a placement zone, how
 * interstitial types and slot banners are drawn by weighted chance, how promo names parse, and how
 * a promo install referrer is logged. Each test starts from a reset player loop and a cleared
 * event bus, with one listener collecting every XPromoChannel.LogEvent so assertions can count
 * what was logged. Promo builds an MHCrossPromo straight from banner JSON made by Banner, without
 * starting the app. The first test instead boots the app to check the catalogue and referral
 * handling the build ships with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CrossPromo;
using Jalbelio.Base;
using Jalbelio.Events;
using UnityStandIn;
using Xunit;
using PromoType = CrossPromo.MHxPromo.Type;
using Zone = CrossPromo.MHxPromo.PlacementZone;

public class CrossPromoTests
{
    /// <summary>
    /// Filled only by the listener added in the constructor; xUnit builds a new instance per test,
    /// so each test starts with an empty list.
    /// </summary>
    readonly List<XPromoChannel.LogEvent> logged = new List<XPromoChannel.LogEvent>();

    public CrossPromoTests()
    {
        // Loop and bus are reset before the listener is added, so listeners and events from an
        // earlier test cannot reach this one's list.
        PlayerLoop.Reset();
        EventBus.Instance.ClearAllEventListeners();
        EventBus.Instance.AddListener<XPromoChannel.LogEvent>(this, e => logged.Add(e));
    }

    static MHCrossPromo Promo(params string[] banners)
    {
        MHCrossPromo promo = new MHCrossPromo();
        // The banner objects are joined into one JSON array and parsed directly into the manager's
        // banners.
        promo.bannerManager.banners = BannerManager.Parse("{ \"banners\": [" + string.Join(",", banners) + "] }");
        return promo;
    }

    /// <summary>
    /// zones must be a comma-separated list of already quoted zone names. The validity test shows
    /// that an empty list makes a banner valid in every zone and that dateStart and dateEnd of 0
    /// set no date bound. Each banner gets one version, PORTRAIT unless told otherwise.
    /// </summary>
    static string Banner(string slug, string type, int chance, string zones = "", long dateStart = 0, long dateEnd = 0, string orientation = "PORTRAIT")
    {
        return "{ \"type\": \"" + type + "\", \"slug\": \"" + slug + "\", \"chance\": " + chance + ", \"dateStart\": " + dateStart + ", \"dateEnd\": " + dateEnd
            + ", \"condition\": { \"placementZones\": [" + zones + "] }, \"versions\": [ { \"slug\": \"v\", \"orientation\": \"" + orientation + "\" } ] }";
    }

    [Fact]
    public void AtAppStartTheCatalogueServesTheFlowsInterstitialsAndAPromoInstallIsLoggedOnce()
    {
        // The referrer is stored percent-escaped; its b, v, z, s_app and t_app fields come back as
        // the install's banner, version, zone, source and target, and p as its placement zone.
        MHPlayerPrefs.SetPref(PrefType.STRING, "referrer", Uri.EscapeDataString(
            "b=freecell_interstitial&v=portrait_1&p=interstitial_after_shop_closed&z=install&s_app=com.other&t_app=com.jalbelio.solitaire"));

        // Starting the app reads the stored referrer and loads the build's banner catalogue.
        LorroVelBundle.Load(null).StartApp();

        MHCrossPromo promo = MHCrossPromo.GetInstance();
        Assert.True(MHCrossPromo.isEnabled && promo.bannerManager.initialized);
        Assert.True(promo.HasAnyValidInterstitials(Zone.INTERSTITIAL_BEFORE_NAGGING));
        Assert.True(promo.HasAnyValidInterstitials(MHxPromo.PlacementZone.INTERSTITIAL_AFTER_SHOP_CLOSED));
        Assert.Same(PromoType.INTERSTITIAL, promo.GetRandomInterstitialTypeForPlacement(Zone.INTERSTITIAL_BEFORE_NAGGING));
        // The same call gives a plain interstitial for the nagging zone and a mobile sale after
        // magic free, so the type follows the zone's banners.
        Assert.Same(PromoType.MOBILE_SALE, promo.GetRandomInterstitialTypeForPlacement(Zone.INTERSTITIAL_AFTER_MAGIC_FREE));

        XPromoChannel.LogEvent install = Assert.Single(logged);
        Assert.Same(CrossPromo.EventType.INSTALL, install.eventType);
        Assert.Equal(new[] { "freecell_interstitial", "portrait_1", "install", "com.other", "com.jalbelio.solitaire" },
            new[] { install.banner, install.version, install.zone, install.source, install.target });
        Assert.Same(Zone.INTERSTITIAL_AFTER_SHOP_CLOSED, install.placementZone);

        // A second app start logs nothing more; the next test shows the referrer_tracked pref that
        // is set once a referrer has been read.
        LorroVelBundle.Load(null).StartApp();
        Assert.Single(logged);
    }

    [Fact]
    public void AReferrerNotFromAPromoClickIsReadButLogsNoInstall()
    {
        // A referrer without the promo fields: it is still read and marked tracked, but no install
        // event is published.
        MHPlayerPrefs.SetPref(PrefType.STRING, "referrer", "test_ref_1");
        new Velnodor.AdSDK.ReferralTracker();
        Assert.Empty(logged);
        Assert.True((bool)MHPlayerPrefs.GetPref(PrefType.BOOL, "referrer_tracked", false));
    }

    [Fact]
    public void ABannerIsValidInItsDatesZonesAndOrientationWithAChance()
    {
        // The dated banners sit 100 and 200 seconds around now, so the window checks hold whatever
        // the real clock reads.
        int now = DateTimeUtil.GetUnixTimestamp();
        string nagging = "\"interstitial_before_nagging\"";
        MHCrossPromo promo = Promo(
            Banner("current", "interstitial", 1, nagging, now - 100, now + 100),
            Banner("expired", "interstitial", 1, nagging, now - 200, now - 100),
            Banner("not_started", "interstitial", 1, nagging, now + 100, now + 200),
            Banner("shop_only", "interstitial", 1, "\"interstitial_after_shop_closed\""),
            Banner("no_chance", "interstitial", 0, nagging),
            Banner("landscape", "interstitial", 1, nagging, orientation: "LANDSCAPE"),
            Banner("anywhere", "banner", 1));

        // An always-true type filter leaves only the date, zone, chance and orientation checks;
        // slugs come back in catalogue order.
        Func<Zone, string[]> valid = zone => promo.bannerManager.GetValidBanners(zone, t => true).Select(b => b.slug).ToArray();
        // Expired, not yet started, zero-chance and landscape banners all drop out; "anywhere" has
        // no zones, so it passes in both zones.
        Assert.Equal(new[] { "current", "anywhere" }, valid(Zone.INTERSTITIAL_BEFORE_NAGGING));
        Assert.Equal(new[] { "shop_only", "anywhere" }, valid(Zone.INTERSTITIAL_AFTER_SHOP_CLOSED));
        // Only the banner-type "anywhere" is valid after magic free, so there is no interstitial
        // and the random pick returns null.
        Assert.False(promo.HasAnyValidInterstitials(Zone.INTERSTITIAL_AFTER_MAGIC_FREE));
        Assert.Equal("anywhere", Assert.Single(promo.GetBannersForSlot(PromoType.BANNER, Zone.INTERSTITIAL_AFTER_MAGIC_FREE)).slug);
        Assert.Null(promo.GetRandomInterstitialTypeForPlacement(Zone.INTERSTITIAL_AFTER_MAGIC_FREE));
    }

    [Fact]
    public void BannersArePickedWithOddsInProportionToTheirChance()
    {
        string start = "\"interstitial_start_app\"", round = "\"interstitial_before_round_sp\"";
        MHCrossPromo promo = Promo(
            Banner("one", "interstitial", 1, start), Banner("three", "mobile_sale", 3, start), Banner("never", "tripple_interstitial", 0),
            Banner("t1", "tripple_interstitial", 1, round), Banner("t2", "tripple_interstitial", 5, round), Banner("t3", "tripple_interstitial", 1, round), Banner("t4", "tripple_interstitial", 1, round));
        // A fixed seed makes the 4000 draws repeatable.
        UnityEngine.Random.InitState(7);

        List<PromoType> types = Enumerable.Range(0, 4000).Select(i => promo.GetRandomInterstitialTypeForPlacement(Zone.INTERSTITIAL_START_APP)).ToList();
        // Chances 1 and 3 give mobile sale an expected 3/4 of 4000, which is 3000 draws; the range
        // allows 150 either way.
        Assert.InRange(types.Count(t => t == PromoType.MOBILE_SALE), 2850, 3150);
        // "never" has no zones and so is valid everywhere, but with chance 0 it is never drawn:
        // every draw is one of the other two types.
        Assert.Equal(4000, types.Count(t => t == PromoType.MOBILE_SALE || t == PromoType.INTERSTITIAL));

        // Four triple interstitials share the round zone with chances 1, 5, 1, 1; the slot still
        // yields three different slugs, so one banner is not picked twice.
        List<Banner> triple = promo.GetBannersForSlot(PromoType.TRIPPLE_INTERSTITIAL, Zone.INTERSTITIAL_BEFORE_ROUND_SP);
        Assert.Equal(3, triple.Select(b => b.slug).Distinct().Count());
        Assert.DoesNotContain(triple, b => b.slug == "never");
    }

    [Fact]
    public void PromoNamesParseWithoutCaseAndUnknownOnesGiveNull()
    {
        // GetEnum ignores case and returns null for an unknown name; ToString gives the lower-case
        // name.
        Assert.Same(ZoneTextPressed.SECOND_TEXT, ZoneTextPressed.GetEnum("Second_Text"));
        Assert.Null(ZoneTextPressed.GetEnum("third_text"));
        Assert.Equal("first_text", ZoneTextPressed.FIRST_TEXT.ToString());
        Assert.Same(CrossPromo.EventType.CLICK, CrossPromo.EventType.GetEnum("CLICK"));
        Assert.Same(Zone.INTERSTITIAL_AFTER_SHOP_CLOSED, MHxPromo.PlacementZone.Parse("interstitial_after_shop_closed"));
    }
}
