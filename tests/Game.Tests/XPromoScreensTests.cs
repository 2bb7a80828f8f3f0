/*
 * Boots the default app with XPromoFlow, a screen flow that records every opened screen and each
 * cross-promotion open, close and log event into the static heard list. Start clears that log and
 * stores an optional action, which the flow runs right after its base setup. This lets a test
 * change the banner catalogue before the start flow decides on the interstitial. Slot builds
 * promotion slots by hand from a small catalogue. The tests then check drawn button texts, logged
 * labels and the URLs the loop recorded as opened.
 */
using System;
using System.Collections.Generic;
using AlraVex;
using CrossPromo;
using Jalbelio.Events;
using Jalbelio.Navigation;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static StartTests;

/// <summary>
/// The promotion screens as the game opens them: the start flow's interstitial before the nagging
/// screen, the interstitial a closed shop asks for, and banner slots.
/// </summary>
public class XPromoScreensTests
{
    /// <summary>
    /// These are static because the config creates XPromoFlow from its type name, so the flow can
    /// reach test state only through statics.
    /// </summary>
    static readonly List<string> heard = new List<string>();
    static Action atSetup;

    /// <summary>
    /// The app's flow, heard from its setup on.
    /// </summary>
    public class XPromoFlow : MHScreenFlow, IScreenFlow
    {
        public new void Setup(Manager nav, IEventBus bus)
        {
            base.Setup(nav, bus);
            // Listeners are added during setup, so heard also catches events published by the
            // start flow itself.
            bus.AddListener<NavigationChannel.AutoOpen>(this, e => heard.Add("open " + e.screen.GetType().Name));
            bus.AddListener<XPromoChannel.XPromoOpened>(this, e => heard.Add("opened"));
            bus.AddListener<XPromoChannel.XPromoClosed>(this, e => heard.Add("closed " + e.banner.slug));
            // Joins type, banner, zone, target and pressed zone text with spaces, and TrimEnd
            // drops the trailing spaces of empty last fields. For example, a view with no target
            // or text logs "view news unknown".
            bus.AddListener<XPromoChannel.LogEvent>(this, e => heard.Add((e.eventType.Name + " " + e.banner + " " + e.placementZone.Name + " " + e.target + " " + e.zoneTextPressed).TrimEnd()));
            if (atSetup != null)
                atSetup();
        }
    }

    const string Interstitial = Modals + "XPromoInterstitialScreen/";
    /// <summary>
    /// Store links are this prefix followed by the escaped referrer query.
    /// </summary>
    const string Store = "https://play.google.com/store/apps/details?id=com.jalbelio.freecell&referrer=";

    static void Start(Action setup = null)
    {
        PlayerLoop.Reset();
        StartTests.PastTheTutorial();
        heard.Clear();
        // Stored before boot so the flow's Setup, which runs during boot, finds it.
        atSetup = setup;
        ConfigManager.ConfigMain.Screen_flow = typeof(XPromoFlow).AssemblyQualifiedName;
        Host.Boot.Start();
    }

    static string Drawn(string slot)
    {
        // Reads the button text of the banner drawn under the given slot path.
        return GameObject.Find(slot + "/XPromoBannerGroup/XPromoInterstitialBackgroundContainer/XPromoBannerZone/XPromoBannerButton/XPromoBannerText").GetComponent<Text>().text;
    }

    [Fact]
    public void TheInterstitialShowsBeforeTheNaggingScreenAndAfterAShopClosesAndTheFlowGoesOnWhenItCloses()
    {
        Start();

        string slot = Interstitial + "Content/XPromoInterstitialPrefab/xpromo_interstitial_interstitial_before_nagging";
        // After boot the interstitial is up and the nagging screen is not; it opens only once the
        // interstitial closes.
        Assert.Equal("INSTALL", Drawn(slot));
        Assert.Null(GameObject.Find(Modals + "NaggingScreen"));
        Assert.Contains("opened", heard);
        Assert.Contains("view freecell_interstitial interstitial_before_nagging", heard);
        Tap(slot + "/XPromoBannerGroup/XPromoInterstitialBackgroundContainer/XPromoBannerZone/XPromoBannerButton");
        // The referrer carries banner, version, placement, zone, source and target app, escaped as
        // one parameter value.
        Assert.Equal(Store + Uri.EscapeDataString("b=freecell_interstitial&v=portrait_1&p=interstitial_before_nagging&z=install&s_app=com.jalbelio.solitaire&t_app=com.jalbelio.freecell"),
            PlayerLoop.OpenedUrls[0]);

        heard.Clear();
        Tap(Interstitial + "CloseButton");
        Assert.Null(GameObject.Find(Interstitial));
        // The close comes first, then the nagging screen opens, then the close is logged.
        Assert.Equal(new[] { "closed freecell_interstitial", "open NaggingScreen", "close freecell_interstitial interstitial_before_nagging" }, heard);

        Tap(Modals + "NaggingScreen/CloseButton");
        heard.Clear();
        MHCrossPromo promo = MHCrossPromo.GetInstance();
        Assert.True(promo.HasAnyValidInterstitials(MHxPromo.PlacementZone.INTERSTITIAL_AFTER_SHOP_CLOSED));
        // The after-shop-closed placement is shown on request, and one second of loop lets its
        // screen open.
        promo.ShowAnyInterstitialType(MHxPromo.PlacementZone.INTERSTITIAL_AFTER_SHOP_CLOSED);
        PlayerLoop.Run(1f);
        Assert.Equal("INSTALL", Drawn(Interstitial + "Content/XPromoInterstitialPrefab/xpromo_interstitial_interstitial_after_shop_closed"));
        Assert.Equal(new[] { "opened", "open XPromoInterstitialScreen", "view freecell_interstitial interstitial_after_shop_closed" }, heard);

        Tap(Interstitial + "CloseButton");
        Assert.Null(GameObject.Find(Interstitial));
        Assert.Contains("closed freecell_interstitial", heard);
        // Closing this one returns to the main menu without opening another screen.
        Assert.NotNull(GameObject.Find("RootScreenContainer/Container/MainMenuScreen"));
    }

    [Fact]
    public void AnAdNetworkEventAtAnInterstitialWithoutAdCallbacksStillClosesIt()
    {
        Start();
        // The ad-network event is sent by name with SendMessage straight to the prefab, which
        // closes it after half a second.
        GameObject.Find(Interstitial + "Content/XPromoInterstitialPrefab").SendMessage("onAppLovinEventReceived", "HIDDENINTER");
        PlayerLoop.Run(0.5f);
        Assert.Contains("closed freecell_interstitial", heard);
        Assert.Null(GameObject.Find(Interstitial));
    }

    [Fact]
    public void TheFlowSkipsTheInterstitialWithoutAValidBannerAndAfterItsFirstChanceInARun()
    {
        // Removing the banner during setup leaves no valid interstitial, so the nagging screen
        // opens directly.
        Start(() => MHCrossPromo.GetInstance().bannerManager.banners.RemoveAll(b => b.slug == "freecell_interstitial"));
        Assert.NotNull(GameObject.Find(Modals + "NaggingScreen"));
        Assert.DoesNotContain("opened", heard);

        // In a second run the interstitial was already shown once, so resetting to the
        // tournament-before-meta screen does not show it again.
        Start();
        Tap(Interstitial + "CloseButton");
        Tap(Modals + "NaggingScreen/CloseButton");
        heard.Clear();
        EventBus.Instance.Publish(new NavigationChannel.ResetStack(new MHNavigationChannel.TournamentBeforeMetaScreen()));
        PlayerLoop.Run(1f);
        Assert.DoesNotContain("opened", heard);
    }

    [Fact]
    public void TheSaleAfterTheDailyFreeMagicBuysItsPackThroughTheStoreAndClosesOncePaid()
    {
        // With PaysForTest off, a purchase ends as canceled, as the first tap below shows.
        Soomla.Store.SoomlaStore.PaysForTest = false;
        Start();
        Tap(Interstitial + "CloseButton");
        Tap(Modals + "NaggingScreen/CloseButton");
        Tap("RootScreenContainer/Container/MainMenuScreen/Content/MainMenuPrefab/ExtrasBtn");
        Pointer.Tap(UnityEngine.Object.FindObjectOfType<DailyFreeViewModel>().transform.Find("Button").gameObject);
        // Three seconds let the daily free reward finish and the sale interstitial show in place
        // of the magic shop.
        PlayerLoop.Run(3f);
        Assert.Null(GameObject.Find(Modals + "MagicShopScreen"));
        string buy = Interstitial + "Content/XPromoInterstitialPrefab/xpromo_mobile_sale_interstitial_after_magic_free/XPromoBannerGroup/XPromoInterstitialBackgroundContainer/XPromoBannerZone/XPromoBannerButton";
        Assert.Equal("BUY", GameObject.Find(buy + "/XPromoBannerText").GetComponent<Text>().text);
        EventBus.Instance.AddListener<IAPChannel.PurchaseEnd>(heard, e => heard.Add(e.package.GetSku() + " " + e.result));
        // Returns −1 if the pref is unset; here it reads 6 before the purchase and 56 after.
        Func<object> magic = () => MHPlayerPrefs.GetPref(PrefType.INT, "ppKeyMagicQuantity", -1);

        Tap(buy);
        Assert.Contains("50_magic_2.99 canceled", heard);
        Assert.Equal(6, magic());
        Assert.NotNull(GameObject.Find(buy));

        // Turned off again right after the tap, so only this purchase is paid.
        Soomla.Store.SoomlaStore.PaysForTest = true;
        Tap(buy);
        Soomla.Store.SoomlaStore.PaysForTest = false;
        Assert.Contains("50_magic_2.99 success", heard);
        Assert.Equal(56, magic());
        Assert.Null(GameObject.Find(Interstitial));
        Assert.Contains("closed magic_sale", heard);
    }

    /// <summary>
    /// The catalogue holds a banner with a button zone and a close zone, a floating banner, and a
    /// direct button that has only a bundle id.
    /// </summary>
    const string SlotCatalogue = @"{ ""banners"": [
        { ""type"": ""banner"", ""slug"": ""news"", ""chance"": 1, ""url"": ""https://example.org/news"",
          ""versions"": [ { ""slug"": ""v1"", ""orientation"": ""PORTRAIT"", ""image"": ""CrossPromo/Images/news"",
            ""zones"": [ { ""name"": ""more"", ""type"": ""BUTTON"", ""text"": ""OPEN"", ""other_text"": ""MORE"", ""clickable"": true, ""url"": ""https://example.org/more"" },
                       { ""name"": ""x"", ""type"": ""CLOSE_BUTTON"", ""clickable"": true, ""closeModal"": true } ] } ] },
        { ""type"": ""floating_banner"", ""slug"": ""float"", ""chance"": 1,
          ""versions"": [ { ""slug"": ""f1"", ""orientation"": ""PORTRAIT"", ""image"": ""CrossPromo/Images/float"" } ] },
        { ""type"": ""direct_button"", ""slug"": ""go"", ""chance"": 1, ""bundle_id"": ""com.jalbelio.freecell"" } ] }";

    static GameObject Slot(string type, Transform parent, string button = null)
    {
        GameObject go = new GameObject(type + "_slot");
        // The object stays inactive while fields are set, so XPromoSlot's Awake and OnEnable run
        // only at SetActive(true), with type and zone already filled in.
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        if (button != null)
            new GameObject(button).AddComponent<Button>().transform.SetParent(go.transform, false);
        XPromoSlot slot = go.AddComponent<XPromoSlot>();
        slot.typeString = type;
        slot.placementZoneString = "unknown";
        go.SetActive(true);
        return go;
    }

    [Fact]
    public void BannerSlotsDrawTheirBannersLogAViewATapLogsAClickAndOpensTheLinkAndACloseZoneEmptiesTheSlot()
    {
        Start();
        Tap(Interstitial + "CloseButton");
        MHCrossPromo.GetInstance().bannerManager.banners = BannerManager.Parse(SlotCatalogue);
        Transform screen = GameObject.Find("RootScreenContainer/Container").transform;
        // The direct button is created before heard is cleared, so nothing it logs at creation
        // counts.
        Slot("direct_button", screen, "Play");
        heard.Clear();

        Slot("banner", screen);
        Slot("floating_banner", screen);
        PlayerLoop.Run(0.1f);
        // Only the banner and the floating banner log a view.
        Assert.Equal(new[] { "view news unknown", "view float unknown" }, heard);
        string banner = "RootScreenContainer/Container/banner_slot/xpromo_banner_unknown/XPromoBannerGroup/XPromoBannerBackground/XPromoBannerZone/XPromoBannerButton";
        // The button shows other_text "MORE" rather than "OPEN", and the click below logs that as
        // second_text.
        Assert.Equal("MORE", GameObject.Find(banner + "/XPromoBannerText").GetComponent<Text>().text);
        Assert.NotNull(GameObject.Find("RootScreenContainer/Container/floating_banner_slot/xpromo_floating_banner_unknown/XPromoBannerGroup/XPromoFloatingBannerBackground"));

        heard.Clear();
        Tap(banner);
        Tap("RootScreenContainer/Container/direct_button_slot/Play");
        Assert.Equal(new[] { "click news unknown https://example.org/more second_text", "click go unknown com.jalbelio.freecell none" }, heard);
        Assert.Equal("https://example.org/more", PlayerLoop.OpenedUrls[0]);
        // The direct button has no version or zone, so v= and z= stay empty in its referrer.
        Assert.Equal(Store + Uri.EscapeDataString("b=go&v=&p=unknown&z=&s_app=com.jalbelio.solitaire&t_app=com.jalbelio.freecell"), PlayerLoop.OpenedUrls[1]);

        heard.Clear();
        Tap("RootScreenContainer/Container/banner_slot/xpromo_banner_unknown/XPromoBannerCloseButton");
        Assert.Equal(new[] { "close news unknown" }, heard);
        // The close zone removes the drawn banner, leaving the slot with no children.
        Assert.Equal(0, GameObject.Find("RootScreenContainer/Container/banner_slot").transform.childCount);
    }

    [Fact]
    public void ABannerViewDrawsItsHouseBannersBesideAnAdOneAndAHiddenViewReleasesAllItsPieces()
    {
        Start();
        Tap(Interstitial + "CloseButton");
        // Only the house "news" banner comes from the catalogue, beside an ad banner; only the
        // house banner logs a view.
        List<Banner> banners = BannerManager.Parse(SlotCatalogue).GetRange(0, 1);
        banners.Add(new AppLovinBanner { slug = "ad" });
        heard.Clear();
        BaseBannerAttacher view = (BaseBannerAttacher)BannerViewHelper.Show(GameObject.Find("RootScreenContainer/Container"), CrossPromo.MHxPromo.Type.BANNER, banners, "mixed", CrossPromo.MHxPromo.PlacementZone.UNKNOWN);
        PlayerLoop.Run(0.1f);
        Assert.Equal(new[] { "view news unknown" }, heard);
        GameObject slot = GameObject.Find("mixed");
        Assert.NotNull(slot.transform.Find("XPromoBannerGroup/XPromoBannerBackground/XPromoBannerZone"));

        view.Hide();
        // After Hide and Release, no pooled pieces remain under the slot, counting inactive ones.
        view.Release();
        Assert.Empty(slot.GetComponentsInChildren<XpromoModalPooledResource>(true));
    }

    [Fact]
    public void TheRoundsBannerSlotDrawsTheBannerOfItsZoneAndATapOpensItsStorePage()
    {
        StartTests.Start(firstScreen: (int)MainScreen.TournamentNoTree);
        // Starting straight at the round screen tracks an open of the banner_in_round zone.
        Assert.Contains("XPromo/Open/banner_in_round", TrackingTests.Hits());

        Tap(Screens + "TournamentRoundScreen/Content/GameModalKlondike/XPromoBannerInRoundPrefab/xpromo_banner_banner_in_round/XPromoBannerGroup/XPromoBannerBackground");
        // The last tracking hit records the tap with zone none.
        Assert.Equal("XPromo/none/banner_in_round", TrackingTests.Hits()[TrackingTests.Hits().Count - 1]);
        Assert.Equal(Store + Uri.EscapeDataString("b=freecell_banner&v=portrait_1&p=banner_in_round&z=&s_app=com.jalbelio.solitaire&t_app=com.jalbelio.freecell"),
            PlayerLoop.OpenedUrls[0]);
    }
}
