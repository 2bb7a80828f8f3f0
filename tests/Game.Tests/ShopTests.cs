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

/// <summary>
/// The shops as the game opens them, on the start flow with the shop screens:
/// ApplicationStartMeta = [SplashScreenLoader, TournamentBeforeMeta = [Nagging, MainMenuMeta]],
/// MagicShopMeta = [MagicShop].
/// </summary>
public class ShopTests
{
    public class ShopFlow : IScreenFlow
    {
        public void Setup(Manager nav, IEventBus bus)
        {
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
        }

        static void Register(IEventBus bus, string name, Node node)
        {
            bus.Publish(new StickyChannel.RegisterNode(name, node));
        }

        public Dictionary<string, MHScreen[]> GetScreens()
        {
            return new Dictionary<string, MHScreen[]>
            {
                { "ApplicationStartMetaScreen", new MHScreen[] { new MHNavigationChannel.SplashScreenLoaderScreen(), new MHNavigationChannel.TournamentBeforeMetaScreen() } },
                { "TournamentBeforeMetaScreen", new MHScreen[] { new MHNavigationChannel.NaggingScreen(Manager.ScreenType.Modal), new MHNavigationChannel.MainMenuMetaScreen() } },
                { "MainMenuMetaScreen", new MHScreen[] { new MHNavigationChannel.MainMenuScreen(Manager.ScreenType.Screen) } },
                { "MagicShopMetaScreen", new MHScreen[] { new MHNavigationChannel.MagicShopScreen(Manager.ScreenType.Modal) } }
            };
        }
    }

    const string Modals = "RootScreenContainer/MainCanvasContainerOverlay/";
    const string MainMenu = "RootScreenContainer/Container/MainMenuScreen/Content/MainMenuPrefab/";

    static readonly Dictionary<string, UnityAction> debugMenu = new Dictionary<string, UnityAction>();
    List<object> heard = new List<object>();

    /// <summary>
    /// Boots the game to the main menu, with prefs set beforehand.
    /// </summary>
    void Boot(System.Action prefs = null)
    {
        PlayerLoop.Reset();
        debugMenu.Clear();
        SoomlaStore.PaysForTest = false;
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
        Assert.NotNull(go);
        Pointer.Tap(go);
        PlayerLoop.Run(1f);
    }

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

    static GameObject Shop(string prefab)
    {
        return GameObject.Find(Modals + "MagicShopScreen/Content/" + prefab);
    }

    [Fact]
    public void TheMagicShopOpensFromTheExtrasButtonAndWhenMagicRunsOutWithTheBalance()
    {
        Boot();
        Assert.True(GameObject.Find(MainMenu + "ExtrasBtn/DailyFreeIcon").activeSelf);
        Tap(MainMenu + "ExtrasBtn");
        GameObject shop = Shop("DefaultMagicShop");
        Assert.Equal("Get magic", Text(shop, "TitleRibbon/RibbonText"));
        Assert.Equal("5", shop.GetComponentInChildren<MagicBalanceVM>().amount.text);
        Assert.NotNull(shop.GetComponentInChildren<InfoBubbleClickHandler>());
        Tap(Modals + "MagicShopScreen/CloseButton");
        Assert.Null(Shop("DefaultMagicShop"));
        Assert.False(((ShopChannel.ShopModalFinished)heard[0]).userPurchased);

        EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>(-5, CurrencyUpdateSource.InGame));
        bool hasMagic = true;
        EventBus.Instance.Publish(new CurrenciesChannel.CheckAvailableCurrency<Currency.Magic>(has => hasMagic = has));
        PlayerLoop.Run(1f);
        Assert.False(hasMagic);
        Assert.Equal("0", Shop("DefaultMagicShop").GetComponentInChildren<MagicBalanceVM>().amount.text);
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child.AddComponent<T>();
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
        Assert.Equal("20", view.amount.text);
        Assert.True(view.noTimerSlide.activeSelf);

        Provided<CoinManager>().GetDailyCooldown().AtClaim(null);
        PlayerLoop.Run(1f);
        Assert.True(view.timerSlide.activeSelf);
        Assert.Equal("3:59:59", view.timerText.text);

        EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Coins>(10, CurrencyUpdateSource.Shop));
        PlayerLoop.Run(0.5f);
        Assert.InRange(int.Parse(view.amount.text), 21, 29);
        PlayerLoop.Run(1f);
        Assert.Equal("30", view.amount.text);
        EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Coins>(-40, CurrencyUpdateSource.Purchase));
        Assert.Equal("0", view.secondAmount.text);
    }

    [Fact]
    public void TournamentsWithoutCooldownAreCountedUpWhenGivenAndSpentOneAtATime()
    {
        Boot();
        TournamentsWithoutCooldown();
        TournamentsWNCDBalanceVM view = Balance<TournamentsWNCDBalanceVM>();
        view.gameObject.SetActive(true);
        PlayerLoop.Run(0.1f);
        Assert.Equal("0", view.amount.text);

        new TournamentWithoutCooldownPackage("2_tournaments", PayingStatus.any, OfferType.none, new List<ShopType> { ShopType.defaultShop }).Consume(PurchaseResult.success);
        PlayerLoop.Run(2f);
        Assert.Equal("2", view.amount.text);

        List<int> left = new List<int>();
        for (int i = 0; i < 3; i++)
            EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>(-1, CurrencyUpdateSource.InGame, q => left.Add(q)));
        Assert.Equal(new[] { 1, 0, 0 }, left);
        Assert.Equal("0", view.amount.text);
    }

    /// <summary>
    /// The scene's manager of tournaments without cooldown (put there if the boot scene has none).
    /// </summary>
    static TournamentWithoutCooldownManager TournamentsWithoutCooldown()
    {
        TournamentWithoutCooldownManager manager = Object.FindObjectOfType<TournamentWithoutCooldownManager>();
        if (manager == null)
        {
            manager = new GameObject("TournamentsWithoutCooldown").AddComponent<TournamentWithoutCooldownManager>();
            PlayerLoop.Tick(0f);
        }
        return manager;
    }

    [Fact]
    public void TheDebugMenusActionsChangeTheBalancesTheCooldownsAndOpenTheShop()
    {
        Boot();
        Dictionary<string, UnityAction> menu = debugMenu;
        MagicManager magic = Provided<MagicManager>();
        CoinManager coins = Provided<CoinManager>();
        TournamentWithoutCooldownManager tournaments = TournamentsWithoutCooldown();

        menu["Magic +10"]();
        Assert.Equal(15, magic.GetAvailableMagic());
        menu["Clear magic"]();
        Assert.Equal(0, magic.GetAvailableMagic());
        magic.GetDailyCooldown().AtClaim(null);
        menu["Clear DailyFree CD"]();
        Assert.True(magic.GetDailyCooldown().CanBeClaimed());

        menu["Coins +10"]();
        Assert.Equal(30, coins.GetAvailableCoins());
        menu["Clear coins"]();
        Assert.Equal(0, coins.GetAvailableCoins());
        menu["Daily reset -11h"]();
        Assert.Equal(10, coins.GetDailyCooldown().GetQuantity());

        menu["TWC +10"]();
        menu["TWNCD +1"]();
        Assert.Equal(11, tournaments.GetAvailableFreeTournaments());
        menu["Clear TWNCD"]();
        Assert.Equal(0, tournaments.GetAvailableFreeTournaments());

        menu["Shop-default"]();
        PlayerLoop.Run(1f);
        Assert.NotNull(Shop("DefaultMagicShop"));
    }
}
