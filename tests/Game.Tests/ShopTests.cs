/*
 * Tests the magic and coin shops as the booted game opens them. Most tests boot on ShopFlow, a
 * reduced flow; one boots the versus build on the app's own flow, and the narrow-loss tests use
 * TournamentFlow. Boot resets the player loop, clears the captured debug menu, turns store payment
 * off, applies any prefs, boots, hooks purchase-end and shop-finished events into heard, and
 * closes the nagging modal. SoomlaStore.PaysForTest decides whether a store purchase succeeds or
 * ends canceled. Tap runs a second of player loop after each tap, Provided fetches managers from
 * the sticky provider channel, and Rows reads the shop's package rows in hierarchy order.
 */
using System.Collections.Generic;
using System.Linq;
using AlraVex;
using Jalbelio.Coins;
using Jalbelio.Currencies.Rewards;
using Jalbelio.Currencies;
using Jalbelio.Events;
using Jalbelio.Navigation;
using MHIAP;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static StartTests;

/// <summary>
/// The shops as the game opens them, on the start flow with the shop screens:
/// ApplicationStartMeta = [SplashScreenLoader, TournamentBeforeMeta = [Nagging, MainMenuMeta]],
/// MagicShopMeta = [MagicShop], NarrowLossShop.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// Registers the nodes for the shop flow by name. The meta screens get null nodes, and their
    /// children come only from GetScreens.
    /// </summary>
    public class ShopFlow : IScreenFlow
    {
        public void Setup(Manager nav, IEventBus bus)
        {
            // Added before any node registers, so debug functions published later during the boot
            // land in debugMenu. A function published again under the same name replaces the
            // earlier one.
            bus.AddListener<DebugChannel.AddDebugFunction>(this, e => debugMenu[e.name] = e.function);
            Register(bus, "ApplicationRoot", new ApplicationRootNode());
            Register(bus, "ApplicationStartMetaScreen", null);
            Register(bus, "TournamentBeforeMetaScreen", null);
            Register(bus, "MainMenuMetaScreen", null);
            Register(bus, "MagicShopMetaScreen", null);
            Register(bus, "SplashScreenLoaderScreen", new SplashScreenLoaderNode());
            Register(bus, "NaggingScreen", new NaggingScreenNode());
            Register(bus, "MainMenuScreen", new MainMenuNode());
            Register(bus, "MagicShopScreen", new MagicShopNode());
            Register(bus, "NarrowLossShopScreen", new NarrowLossShopNode());
        }

        static void Register(IEventBus bus, string name, Node node)
        {
            bus.Publish(new StickyChannel.RegisterNode(name, node));
        }

        /// <summary>
        /// The start meta shows the splash loader and then TournamentBeforeMeta, which is the
        /// nagging modal followed by the main menu; that is why Boot has to close the nagging modal
        /// to reach the menu. MagicShopMeta and NarrowLossShopScreen are opened only on demand.
        /// </summary>
        public Dictionary<string, MHScreen[]> GetScreens()
        {
            return new Dictionary<string, MHScreen[]>
            {
                { "ApplicationStartMetaScreen", new MHScreen[] { new MHNavigationChannel.SplashScreenLoaderScreen(), new MHNavigationChannel.TournamentBeforeMetaScreen() } },
                { "TournamentBeforeMetaScreen", new MHScreen[] { new MHNavigationChannel.NaggingScreen(Manager.ScreenType.Modal), new MHNavigationChannel.MainMenuMetaScreen() } },
                { "MainMenuMetaScreen", new MHScreen[] { new MHNavigationChannel.MainMenuScreen(Manager.ScreenType.Screen) } },
                { "MagicShopMetaScreen", new MHScreen[] { new MHNavigationChannel.MagicShopScreen(Manager.ScreenType.Modal) } },
                { "NarrowLossShopScreen", new MHScreen[] { new MHNavigationChannel.NarrowLossShopScreen(Manager.ScreenType.Modal) } }
            };
        }
    }

    const string MainMenu = "RootScreenContainer/Container/MainMenuScreen/Content/MainMenuPrefab/";

    /// <summary>
    /// Static because the ShopFlow instance fills it and holds no reference to the test. Boot
    /// clears it, so entries from an earlier test's boot do not remain.
    /// </summary>
    static readonly Dictionary<string, UnityAction> debugMenu = new Dictionary<string, UnityAction>();
    /// <summary>
    /// xUnit creates a new instance for every test, so this list starts empty each time. Tests read
    /// it by position: Boot adds PurchaseEnd and ShopModalFinished events in arrival order, the
    /// versus test adds bare purchase results, and LoseNarrowly adds game results and shop-finished
    /// events.
    /// </summary>
    List<object> heard = new List<object>();

    /// <summary>
    /// Boots the game to the main menu, with prefs set beforehand.
    /// </summary>
    void Boot(System.Action prefs = null)
    {
        PlayerLoop.Reset();
        debugMenu.Clear();
        // With payment off, tapping a pack ends the purchase as canceled unless the test turns
        // payment on.
        SoomlaStore.PaysForTest = false;
        StartTests.PastTheTutorial();
        // Runs after PastTheTutorial and before the boot, so these prefs take precedence over the
        // tutorial ones and are in place when the game starts.
        prefs?.Invoke();
        ConfigManager.ConfigMain.Screen_flow = typeof(ShopFlow).AssemblyQualifiedName;
        Host.Boot.Start();
        EventBus.Instance.AddListener<IAPChannel.PurchaseEnd>(this, e => heard.Add(e));
        EventBus.Instance.AddListener<ShopChannel.ShopModalFinished>(this, e => heard.Add(e));
        Tap(Modals + "NaggingScreen/CloseButton");
    }

    static void Tap(string path)
    {
        Tap(GameObject.Find(path));
    }

    static void Tap(GameObject go)
    {
        // A path that finds nothing fails here instead of passing null on to Pointer.Tap.
        Assert.NotNull(go);
        Pointer.Tap(go);
        // One second of player loop lets animations and queued navigation finish. Tests that need
        // to see an in-between state call Pointer.Tap themselves and run a shorter time.
        PlayerLoop.Run(1f);
    }

    /// <summary>
    /// The answer arrives while AddListener is running, so the sticky channel must replay the last
    /// provided instance. If nothing has been provided yet, default(T) is returned. Each call
    /// leaves another listener registered under a fresh owner object.
    /// </summary>
    static T Provided<T>()
    {
        T manager = default(T);
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<T>>(new object(), e => manager = e.instance);
        return manager;
    }

    static string Text(GameObject root, string path)
    {
        return root.transform.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// The order of the components in the hierarchy is the order of the rows on screen.
    /// </summary>
    static List<CurrencyPackageVM> Rows()
    {
        return Object.FindObjectOfType<ShopViewModel>().GetComponentsInChildren<CurrencyPackageVM>().ToList();
    }

    static GameObject Shop(string prefab)
    {
        return GameObject.Find(Modals + "MagicShopScreen/Content/" + prefab);
    }

    [Fact]
    public void TheMagicShopOpensFromTheExtrasButtonWithItsPacksPricedAndAnUnpaidPurchaseGrantsNothingAndItsPooledDailyFreeViewTakesAnotherPackage()
    {
        Boot();
        Tap(MainMenu + "ExtrasBtn");

        GameObject shop = Shop("DefaultMagicShop");
        Assert.NotNull(shop);
        Assert.Equal("5", shop.GetComponentInChildren<MagicBalanceVM>().amount.text);
        // Each row reads as price and quantity. A non-payer sees three packs: 5, 15 and 40 magic.
        Assert.Equal(new[] { "$0.99 5", "$1.99 15", "$4.99 40" }, Rows().Select(r => Text(r.gameObject, "Price") + " " + Text(r.gameObject, "TextQuantity")));
        Assert.NotNull(shop.GetComponentInChildren<DailyFreeViewModel>());

        // An unpaid tap on the 15-pack ends canceled, the balance stays at 5 and the paying status
        // stays nonPayer.
        Tap(Rows()[1].transform.Find("Button").gameObject);
        IAPChannel.PurchaseEnd end = Assert.IsType<IAPChannel.PurchaseEnd>(Assert.Single(heard));
        Assert.Equal(PurchaseResult.canceled, end.result);
        Assert.Equal(5, Provided<MagicManager>().GetAvailableMagic());
        Assert.Equal(PayingStatus.nonPayer, Provided<UserManager>().UserPayingStatus);

        // The row's ClickableArea also starts a purchase, which adds a second PurchaseEnd to
        // heard.
        Tap(Rows()[0].transform.Find("ClickableArea").gameObject);
        Assert.Equal(2, heard.Count);

        Tap(Modals + "MagicShopScreen/CloseButton");
        Assert.Null(Shop("DefaultMagicShop"));
        // Closing the shop adds the finished event as heard's third entry, with userPurchased
        // false.
        ShopChannel.ShopModalFinished finished = Assert.IsType<ShopChannel.ShopModalFinished>(heard[2]);
        Assert.False(finished.userPurchased);

        GameObject prefab = Resources.Load<GameObject>("DailyFreeInShop/DailyFreePrefab");
        // The pooled view is released and spawned again as the same instance. Attaching a
        // different package then updates its quantity text to 3, so a reused view does not keep
        // its previous package.
        DailyFreeViewModel daily = PoolManager.SpawnObject(prefab).GetComponent<DailyFreeViewModel>();
        daily.AttachPackage((DailyFreeMagicPackage)SoomlaCurrencyAssets.Instance.GetPackage("1_magic_0_free"));
        daily.ReleaseObject();
        Assert.Same(daily, PoolManager.SpawnObject(prefab).GetComponent<DailyFreeViewModel>());
        daily.AttachPackage(new DailyFreeMagicPackage("3_magic_0_free", PayingStatus.any, OfferType.none, new List<ShopType>()));
        Assert.Equal("3", daily.quantity.text);
    }

    [Fact]
    public void APaidPurchaseGrantsThePackCountsTheBalanceUpRaisesThePayingStatusAndClosesTheShop()
    {
        Boot();
        Tap(MainMenu + "ExtrasBtn");
        SoomlaStore.PaysForTest = true;
        MagicBalanceVM balance = Shop("DefaultMagicShop").GetComponentInChildren<MagicBalanceVM>();

        // Pointer.Tap with only 0.3 s of loop catches the balance mid-count. The store already
        // holds 5 + 15 = 20, while the label shows something between 6 and 19 and the shop is
        // still open.
        Pointer.Tap(Rows()[1].transform.Find("Button").gameObject);
        PlayerLoop.Run(0.3f);
        Assert.Equal(PurchaseResult.success, ((IAPChannel.PurchaseEnd)heard[0]).result);
        Assert.Equal(20, Provided<MagicManager>().GetAvailableMagic());
        // The first paid purchase raises the status from nonPayer to dolphin.
        Assert.Equal(PayingStatus.dolphin, Provided<UserManager>().UserPayingStatus);
        int shown = int.Parse(balance.amount.text);
        Assert.InRange(shown, 6, 19);
        Assert.NotNull(Shop("DefaultMagicShop"));

        // After three more seconds the shop has closed on its own and reported userPurchased true.
        PlayerLoop.Run(3f);
        Assert.Null(Shop("DefaultMagicShop"));
        Assert.True(((ShopChannel.ShopModalFinished)heard[1]).userPurchased);

        Tap(MainMenu + "ExtrasBtn");
        Assert.Equal("20", Shop("DefaultMagicShop").GetComponentInChildren<MagicBalanceVM>().amount.text);
        // As a dolphin the player sees larger packs, listed as 400, 150, 70.
        Assert.Equal(new[] { "400", "150", "70" }, Rows().Select(r => Text(r.gameObject, "TextQuantity")));
    }

    [Fact]
    public void MagicSpentWhileTheShopIsOpenIsWhereItsBalanceCountsUpFromAfterAPurchase()
    {
        Boot();
        Tap(MainMenu + "ExtrasBtn");
        Text balance = Shop("DefaultMagicShop").GetComponentInChildren<MagicBalanceVM>().amount;
        // Spending all 5 magic while the shop is open sets the label straight to 0, without
        // counting.
        EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>(-5, CurrencyUpdateSource.InGame));
        Assert.Equal("0", balance.text);

        SoomlaStore.PaysForTest = true;
        Pointer.Tap(Rows()[0].transform.Find("Button").gameObject);
        PlayerLoop.Run(0.6f);
        // The paid 5-pack then counts up from 0: between 1 and 4 after 0.6 s, and 5 once it
        // settles.
        Assert.InRange(int.Parse(balance.text), 1, 4);
        PlayerLoop.Run(3f);
        Assert.Equal("5", balance.text);
    }

    [Fact]
    public void TheDailyFreeMagicIsClaimedInTheShopWithoutTheStoreThenCountsDownToTheNextDay()
    {
        Boot();
        GameObject freeIcon = GameObject.Find(MainMenu + "ExtrasBtn/DailyFreeIcon");
        Assert.True(freeIcon.activeSelf);
        Tap(MainMenu + "ExtrasBtn");
        DailyFreeViewModel daily = Shop("DefaultMagicShop").GetComponentInChildren<DailyFreeViewModel>();

        // The daily free claim ends as skippedFlow, so the store takes no part. It grants 1 (5 to
        // 6), leaves the status at nonPayer, closes the shop and hides the menu icon.
        Tap(daily.transform.Find("Button").gameObject);
        PlayerLoop.Run(3f);
        Assert.Equal(PurchaseResult.skippedFlow, ((IAPChannel.PurchaseEnd)heard[0]).result);
        Assert.Equal(6, Provided<MagicManager>().GetAvailableMagic());
        Assert.Equal(PayingStatus.nonPayer, Provided<UserManager>().UserPayingStatus);
        Assert.Null(Shop("DefaultMagicShop"));
        Assert.False(freeIcon.activeSelf);
        // About a full day remains on the cooldown; the 10-second range covers the loop time that
        // has already run.
        Assert.InRange(Provided<MagicManager>().GetDailyCooldown().GetRemainingSeconds(), 86390, 86400);

        Tap(MainMenu + "ExtrasBtn");
        // When the shop opens again it has no daily free view, only the three paid rows.
        Assert.Null(Shop("DefaultMagicShop").GetComponentInChildren<DailyFreeViewModel>());
        Assert.Equal(3, Rows().Count);
    }

    /// <summary>
    /// SetParent is given false, so the new child keeps its local transform under the parent.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child.AddComponent<T>();
    }

    /// <summary>
    /// The versus build on the app's own flow: its shop sells coins beside magic.
    /// </summary>
    [Fact]
    public void TheVersusShopShowsTheCoinsBalanceAndPricedPacksTheDailyFreeCoinsCountDownOnceClaimedAndTheEntryFeeLowersTheBalance()
    {
        PlayerLoop.Reset();
        SoomlaStore.PaysForTest = false;
        MHPlayerPrefs.SetPref(PrefType.BOOL, "ppKeyPracticeGamePlayed", true);
        StartTests.PastTheTutorial();
        // The app's own flow adds the cross-promotion interstitial, which has to be closed before
        // the nagging modal.
        ConfigManager.ConfigMain.Screen_flow = typeof(MHScreenFlow).AssemblyQualifiedName;
        Host.Boot.Start("versus");
        EventBus.Instance.AddListener<IAPChannel.PurchaseEnd>(this, e => heard.Add(e.result));
        Tap(Modals + "XPromoInterstitialScreen/CloseButton");
        Tap(Modals + "NaggingScreen/CloseButton");
        Tap(MainMenu + "ExtrasBtn");
        GameObject shop = Shop("DefaultMagicShop");
        Text balance = shop.GetComponentInChildren<CoinsBalanceVM>().amount;
        Assert.Equal("20", balance.text);
        // The versus shop mixes coin and magic rows, so the coin rows are picked out by the type
        // of their model.
        List<CurrencyPackageVM> coinRows = Rows().Where(r => r.GetModel() is CoinPackage).ToList();
        Assert.Equal(new[] { "$0.99 50", "$4.99 300", "$9.99 700" }, coinRows.Select(r => Text(r.gameObject, "Price") + " " + Text(r.gameObject, "TextQuantity")));
        // An unpaid tap on the 50-coin pack ends canceled and leaves the balance at 20.
        Tap(coinRows[0].transform.Find("Button").gameObject);
        Assert.Equal(new object[] { PurchaseResult.canceled }, heard);
        Assert.Equal("20", balance.text);

        DailyFreeCoinsVM daily = shop.GetComponentInChildren<DailyFreeCoinsVM>();
        Assert.Equal("15", daily.quantity.text);
        // The daily free gives a non-payer 15 coins, logs its tracking path and ends as
        // skippedFlow: 20 + 15 = 35. Afterwards the button hides, the quantity shows 5 for the
        // next claim and the countdown starts at 3:59:59.
        Assert.Contains("Coins default shop / Daily free / non-payer 15", SoundTests.Logged(() => Tap(daily.myButt.gameObject)));
        Assert.Equal(PurchaseResult.skippedFlow, heard[1]);
        Assert.Equal(35, Provided<CoinManager>().GetAvailableCoins());
        Assert.Equal(PayingStatus.nonPayer, Provided<UserManager>().UserPayingStatus);
        Assert.False(daily.myButt.gameObject.activeSelf);
        Assert.Equal("5", daily.quantity.text);
        Assert.Equal("3:59:59", daily.countdownText.text);
        // The label reaches 35 only after its count-up has run.
        PlayerLoop.Run(3f);
        Assert.Equal("35", balance.text);

        // Starting a versus round and then opening the shop through the debug action shows 25, so
        // the round took 35 − 25 = 10 coins as its entry fee.
        Tap(MainMenu + "PlayButton");
        Tap(Modals + "QuestsScreen/CloseButton");
        Tap(Modals + "TournamentTreeScreen/Content/TournamentTree/playButton");
        Tap(Modals + "PreGameRibbonScreen/Content/VersusStartGameModal/readyBottom");
        Tap(Modals + "PreGameRibbonScreen/Content/VersusStartGameModal/readyTop");
        Tap(DebugActions + "Shop-default Button");
        Assert.Equal("25", Shop("DefaultMagicShop").GetComponentInChildren<CoinsBalanceVM>().amount.text);
    }

    /// <summary>
    /// A balance view on the main menu, flying its icons to its own target.
    /// </summary>
    static T Balance<T>() where T : MagicBalanceVM
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(GameObject.Find(MainMenu).transform, false);
        T view = go.AddComponent<T>();
        view.amount = Child<Text>(go, "Amount");
        view.parentForIcon = Child<RectTransform>(Child<RectTransform>(go, "Target").gameObject, "Icons").gameObject;
        view.iconAnimated = Resources.Load<GameObject>("ShopModals/MagicIconAnimated");
        return view;
    }

    [Fact]
    public void CoinsStartAtTheInstallAmountAndTheirBalanceShowsTheWaitForTheNextFreeCoins()
    {
        Boot();
        CoinsBalanceVM view = Balance<CoinsBalanceVM>();
        view.secondAmount = Child<Text>(view.gameObject, "SecondAmount");
        view.timerSlide = Child<Text>(view.gameObject, "Timer").gameObject;
        view.noTimerSlide = Child<Text>(view.gameObject, "NoTimer").gameObject;
        view.timerText = view.timerSlide.GetComponent<Text>();
        view.gameObject.SetActive(true);
        PlayerLoop.Run(0.1f);
        // Coins start at 20. While the daily free can be claimed, the no-timer slide shows.
        Assert.Equal("20", view.amount.text);
        Assert.True(view.noTimerSlide.activeSelf);

        // Claiming directly on the cooldown switches the view to the timer slide, which shows
        // 3:59:59.
        Provided<CoinManager>().GetDailyCooldown().AtClaim(null);
        PlayerLoop.Run(1f);
        Assert.True(view.timerSlide.activeSelf);
        Assert.Equal("3:59:59", view.timerText.text);

        // A shop gain of 10 counts up from 20, reading 21 to 29 after half a second and 30 once it
        // settles.
        EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Coins>(10, CurrencyUpdateSource.Shop));
        PlayerLoop.Run(0.5f);
        Assert.InRange(int.Parse(view.amount.text), 21, 29);
        PlayerLoop.Run(1f);
        Assert.Equal("30", view.amount.text);
        // Taking 40 from 30 leaves the second amount reading 0, not a negative number.
        EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Coins>(-40, CurrencyUpdateSource.Purchase));
        Assert.Equal("0", view.secondAmount.text);

        // One gone before it started, so before the coin manager answered it.
        CoinsBalanceVM gone = Balance<CoinsBalanceVM>();
        gone.gameObject.SetActive(true);
        // Destroyed in the same frame it was activated, with no player loop run in between; no
        // exception may be logged.
        Assert.DoesNotContain("Exception", SoundTests.Logged(() => Object.DestroyImmediate(gone.gameObject)));
    }

    static List<string> Quantities()
    {
        return Rows().Select(r => Text(r.gameObject, "TextQuantity")).ToList();
    }

    [Fact]
    public void OutOfMagicTheWelcomeOfferOpensOnceThenTheZeroMagicShopWithOnePackHiddenUntilTheDailyFree()
    {
        // Boots with a magic pref of 0, so the availability check answers false and opens the
        // welcome offer: 20 magic for $0.99. Showing it sets the shown flag.
        Boot(() => MHPlayerPrefs.SetPref(PrefType.INT, "ppKeyMagicQuantity", 0));
        bool hasMagic = true;
        EventBus.Instance.Publish(new CurrenciesChannel.CheckAvailableCurrency<Currency.Magic>(has => hasMagic = has));
        PlayerLoop.Run(1f);
        Assert.False(hasMagic);
        GameObject welcome = Shop("WelcomePackagePrefab");
        Assert.Equal("$0.99", Text(welcome, "Offer/BuyBtn/Price"));
        Assert.Equal("20", Text(welcome, "Offer/WelcomePackageImage/MagicPackage/MagicQty"));
        Assert.True(WelcomePackageShop.WasWelcomeShopModalShown());
        Tap(welcome.transform.Find("Offer/MissOutBtn").gameObject);
        Assert.Null(Shop("WelcomePackagePrefab"));

        // A second check, this time with no callback, opens the zero-magic shop instead of the
        // welcome offer, since that offer has already been shown.
        EventBus.Instance.Publish(new CurrenciesChannel.CheckAvailableCurrency<Currency.Magic>(null));
        PlayerLoop.Run(1f);
        // Only 15 and 40 are offered while the daily free is showing. Claiming it brings back the
        // 5-pack at the top of the list.
        Assert.Equal(new[] { "15", "40" }, Quantities());
        Tap(Shop("ZeroMagicShopPrefab").GetComponentInChildren<DailyFreeViewModel>().transform.Find("ClickableArea").gameObject);
        Assert.Equal(new[] { "5", "15", "40" }, Quantities());
    }

    [Fact]
    public void TheWelcomeOfferShowsOnceTheUserManagerComesAfterTheShopOpened()
    {
        Boot();
        // The real user manager is kept, and null is provided in its place, so opening the welcome
        // shop shows nothing and the shown flag stays false.
        UserManager user = Provided<UserManager>();
        EventBus.Instance.Publish(new StickyChannel.ProviderRequestAsync<UserManager>(null));
        debugMenu["Open welcome shop"]();
        PlayerLoop.Run(1f);
        Assert.False(WelcomePackageShop.WasWelcomeShopModalShown());

        // Providing the manager again shows the offer at once, without any loop run, so the shop
        // was waiting for the user manager to arrive.
        EventBus.Instance.Publish(new StickyChannel.ProviderRequestAsync<UserManager>(user));
        Assert.Equal("20", Text(Shop("WelcomePackagePrefab"), "Offer/WelcomePackageImage/MagicPackage/MagicQty"));
        Assert.True(WelcomePackageShop.WasWelcomeShopModalShown());
    }

    [Fact]
    public void TheDebugMenusActionsChangeTheBalancesTheCooldownsAndOpenTheShops()
    {
        Boot();
        Dictionary<string, UnityAction> menu = debugMenu;
        MagicManager magic = Provided<MagicManager>();
        CoinManager coins = Provided<CoinManager>();
        TournamentWithoutCooldownManager tournaments = Object.FindObjectOfType<TournamentWithoutCooldownManager>();

        // Magic goes from 5 to 15 and then to 0. Clearing the cooldown after a claim makes the
        // daily free claimable again.
        menu["Magic +10"]();
        Assert.Equal(15, magic.GetAvailableMagic());
        menu["Clear magic"]();
        Assert.Equal(0, magic.GetAvailableMagic());
        magic.GetDailyCooldown().AtClaim(null);
        menu["Clear DailyFree CD"]();
        Assert.True(magic.GetDailyCooldown().CanBeClaimed());

        // Coins go from 20 to 30 and then to 0. After "Daily reset -11h" the daily coins cooldown
        // reports a quantity of 10.
        menu["Coins +10"]();
        Assert.Equal(30, coins.GetAvailableCoins());
        menu["Clear coins"]();
        Assert.Equal(0, coins.GetAvailableCoins());
        menu["Daily reset -11h"]();
        Assert.Equal(10, coins.GetDailyCooldown().GetQuantity());

        // TWC +10 and TWNCD +1 together leave 11 free tournaments available, and clearing TWNCD
        // leaves 0.
        menu["TWC +10"]();
        menu["TWNCD +1"]();
        Assert.Equal(11, tournaments.GetAvailableFreeTournaments());
        menu["Clear TWNCD"]();
        Assert.Equal(0, tournaments.GetAvailableFreeTournaments());

        WelcomePackageShop.SetWelcomeShopModalShown(true);
        menu["Set WelcomeShop Not Shown"]();
        Assert.False(WelcomePackageShop.WasWelcomeShopModalShown());
        menu["Open welcome shop"]();
        PlayerLoop.Run(1f);
        Assert.NotNull(Shop("WelcomePackagePrefab"));
        menu["Open narrow loss shop"]();
        PlayerLoop.Run(1f);
        Assert.NotNull(Object.FindObjectOfType<NarrowLossShopModal>());
    }

    /// <summary>
    /// Returns the SKUs valid for a shop type and paying status with no offer, in the order the
    /// assets give them.
    /// </summary>
    static List<string> Skus(ShopType shop, PayingStatus status)
    {
        return SoomlaCurrencyAssets.Instance.GetValidPackages(shop, status, OfferType.none).Select(p => p.GetSku()).ToList();
    }

    [Fact]
    public void AShopOffersThePacksOfItsTypeForThePlayersTierAndTheDailyFreeOnlyWhileClaimable()
    {
        Boot();
        // The claimable daily free comes first in both magic shops. The welcome shop sells to a
        // non-payer but is empty for a regular payer. With status any, the default shop lists 10
        // packages.
        Assert.Equal(new[] { "1_magic_0_free", "5_magic_0.99", "15_magic_1.99", "40_magic_4.99" }, Skus(ShopType.defaultShop, PayingStatus.nonPayer));
        Assert.Equal(new[] { "1_magic_0_free", "70_magic_4.99", "150_magic_9.99", "400_magic_19.99" }, Skus(ShopType.zeroMagic, PayingStatus.dolphin));
        Assert.Equal(new[] { "20_magic_0.99" }, Skus(ShopType.welcomeShop, PayingStatus.nonPayer));
        Assert.Empty(Skus(ShopType.welcomeShop, PayingStatus.regular));
        Assert.Equal(new[] { "3_magic_0.99_time_2" }, Skus(ShopType.narrowLoss, PayingStatus.dolphin));
        Assert.Equal(10, Skus(ShopType.defaultShop, PayingStatus.any).Count);

        // After a claim the daily free drops out of the list; a last-claim value of 86400 puts it
        // back.
        Provided<MagicManager>().GetDailyCooldown().AtClaim(null);
        Assert.DoesNotContain("1_magic_0_free", Skus(ShopType.defaultShop, PayingStatus.nonPayer));
        Provided<MagicManager>().GetDailyCooldown().SetLastClaim(86400);
        Assert.Contains("1_magic_0_free", Skus(ShopType.defaultShop, PayingStatus.nonPayer));
    }

    [Fact]
    public void AStoreErrorEndsThePurchaseAsFailedWithNothingGrantedAndASecondStartWaitsForTheFirstToEnd()
    {
        Boot();
        SoomlaStore.PaysForTest = true;
        List<int> granted = new List<int>();
        EventBus.Instance.AddListener<CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>>(this, e => granted.Add(e.quantity));
        // A package the store does not sell. It is started directly ahead of a real magic pack.
        CurrencyPackage unsold = new TournamentWithoutCooldownPackage("3_tournaments", PayingStatus.any, OfferType.none, new List<ShopType> { ShopType.defaultShop });

        EventBus.Instance.Publish(new IAPChannel.PurchaseStart(unsold));
        EventBus.Instance.Publish(new IAPChannel.PurchaseStart(SoomlaCurrencyAssets.Instance.GetPackage("5_magic_0.99")));
        PlayerLoop.Run(0.1f);

        // After 0.1 s only the first purchase has ended: failed, nothing granted, magic still 5.
        // The second has not ended yet.
        IAPChannel.PurchaseEnd end = (IAPChannel.PurchaseEnd)Assert.Single(heard);
        Assert.Same(unsold, end.package);
        Assert.Equal(PurchaseResult.failed, end.result);
        Assert.Empty(granted);
        Assert.Equal(5, Provided<MagicManager>().GetAvailableMagic());
    }

    /// <summary>
    /// The tournament's flow with the narrow-loss offer.
    /// </summary>
    public class TournamentFlow : IScreenFlow
    {
        readonly TournamentTests.TournamentFlow tournament = new TournamentTests.TournamentFlow();

        public void Setup(Manager nav, IEventBus bus)
        {
            tournament.Setup(nav, bus);
            bus.Publish(new StickyChannel.RegisterNode("NarrowLossShopScreen", new NarrowLossShopNode()));
        }

        public Dictionary<string, MHScreen[]> GetScreens()
        {
            Dictionary<string, MHScreen[]> screens = tournament.GetScreens();
            screens["NarrowLossShopScreen"] = new MHScreen[] { new MHNavigationChannel.NarrowLossShopScreen(Manager.ScreenType.Modal) };
            return screens;
        }
    }

    /// <summary>
    /// Plays a round with no magic left and loses it by two points: the narrow-loss offer opens.
    /// </summary>
    NarrowLossShopModal LoseNarrowly()
    {
        PlayerLoop.Reset();
        SoomlaStore.PaysForTest = false;
        MHPlayerPrefs.SetPref(PrefType.BOOL, "ppKeyPracticeGamePlayed", true);
        StartTests.PastTheTutorial();
        MHPlayerPrefs.SetPref(PrefType.INT, "ppKeyMagicQuantity", 0);
        ConfigManager.ConfigMain.Screen_flow = typeof(TournamentFlow).AssemblyQualifiedName;
        Host.Boot.Start();
        List<Player> players = null;
        EventBus.Instance.AddListener<GameChannel.StartGame>(this, e => players = e.players);
        EventBus.Instance.AddListener<GameChannel.TheGameHasFinished>(this, e => heard.Add(e.gameResult.GetResult()));
        EventBus.Instance.AddListener<ShopChannel.ShopModalFinished>(this, e => heard.Add(e));
        Tap("RootScreenContainer/Container/MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        Tap(Modals + "TournamentTreeScreen/Content/TournamentTree/playButton");
        Tap(Modals + "GameStartScreen/CloseButton");
        players[0].gameData.SetPlayerScore(10);
        players[1].gameData.SetPlayerScore(12);
        players[0].gameData.SetStuck(true);
        PlayerLoop.Run(2f);
        NarrowLossShopModal offer = Object.FindObjectOfType<NarrowLossShopModal>();
        Assert.Equal("You lost by only 2 points!", offer.bubbleText.text);
        Assert.Equal(new[] { "3 magic", "2 minutes", "$0.99" }, new[] { offer.magicText.text, offer.timeText.text, offer.priceText.text });
        // While the offer is open, neither the game result nor a shop-finished event has been
        // heard.
        Assert.Empty(heard);
        return offer;
    }

    [Fact]
    public void ANarrowLossOfferDeclinedLetsTheRoundEndAsLost()
    {
        // The buy is tapped with payment off, so the purchase is not paid. The offer closes with
        // userPurchased false, and only then is the round reported as Lost.
        Tap(LoseNarrowly().buyButton);
        PlayerLoop.Run(2f);
        Assert.Null(Object.FindObjectOfType<NarrowLossShopModal>());
        Assert.False(((ShopChannel.ShopModalFinished)heard[0]).userPurchased);
        Assert.Equal(ResultType.Lost, heard[1]);
    }

    [Fact]
    public void ANarrowLossOfferBoughtGivesItsMagicAndMinutesAndTheRoundGoesOn()
    {
        NarrowLossShopModal offer = LoseNarrowly();
        SoomlaStore.PaysForTest = true;
        // A paid buy closes the offer and grants 3 magic (from 0). The end-game timer restarts at
        // 2:00 or just under.
        Tap(offer.buyButton);
        Assert.Null(Object.FindObjectOfType<NarrowLossShopModal>());
        Assert.True(((ShopChannel.ShopModalFinished)Assert.Single(heard)).userPurchased);
        Assert.Equal(3, Provided<MagicManager>().GetAvailableMagic());
        Text timer = GameObject.Find("RootScreenContainer/Container/TournamentRoundScreen/Content/GameModalKlondike/EndGameTimer/endGameTimerText").GetComponent<Text>();
        Assert.Matches("^(2:00|1:5[0-9])$", timer.text);
        PlayerLoop.Run(2f);
        // Two more seconds bring no game result, so the round is still going on.
        Assert.Single(heard);
    }
}
