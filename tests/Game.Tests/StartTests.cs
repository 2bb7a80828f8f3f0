using System.Collections.Generic;
using AlraVex;
using Jalbelio.Events;
using Jalbelio.Navigation;
using MHSplashScreenLoader;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>
/// The game started as the host starts it, on the start part of the app's flow with the nodes
/// that exist: ApplicationStartMeta = [SplashScreenLoader, TournamentBeforeMeta];
/// TournamentBeforeMeta = [Nagging, MainMenuMeta = [MainMenu], Quests, FTUE].
/// </summary>
public class StartTests
{
    public static List<string> heard = new List<string>();

    public class StartFlow : IScreenFlow
    {
        public void Setup(Manager nav, IEventBus bus)
        {
            bus.AddListener<NavigationChannelTournament.FirstAppOpenTracking>(this, e => heard.Add("first open"));
            bus.AddListener<MHSplashScreenLoaderChannel.SplashScreenLoaderFinished>(this, e => heard.Add("splash finished"));
            bus.AddListener<NavigationChannel.AutoOpen>(this, e => heard.Add("open " + e.screen.GetType().Name));
            bus.AddListener<NavigationChannel.AutoClose>(this, e => heard.Add("close " + e.sender.GetType().Name));
            Register(bus, "ApplicationRoot", new ApplicationRootNode());
            Register(bus, "ApplicationStartMetaScreen", null);
            Register(bus, "TournamentBeforeMetaScreen", null);
            Register(bus, "MainMenuMetaScreen", null);
            Register(bus, "SplashScreenLoaderScreen", new SplashScreenLoaderNode());
            Register(bus, "NaggingScreen", new NaggingScreenNode());
            Register(bus, "MainMenuScreen", new MainMenuNode());
            Register(bus, "QuestsScreen", new QuestsNode());
            Register(bus, "FTUEScreen", new FTUENode());
            Register(bus, "GameResultsScreen", new GameResultsNode());
            Register(bus, "ProbeScreen", new ProbeNode());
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
                { "TournamentBeforeMetaScreen", new MHScreen[] { new MHNavigationChannel.NaggingScreen(Manager.ScreenType.Modal), new MHNavigationChannel.MainMenuMetaScreen(),
                    new MHNavigationChannel.QuestsScreen(Manager.ScreenType.Modal), new MHNavigationChannel.FTUEScreen(Manager.ScreenType.Modal) } },
                { "MainMenuMetaScreen", new MHScreen[] { new MHNavigationChannel.MainMenuScreen(Manager.ScreenType.Screen) } }
            };
        }
    }

    class ProbeScreen : MHScreen { public ProbeScreen() : base(false, Manager.ScreenType.Modal) { } }

    /// <summary>
    /// Shows the quests prefab with a Probe on its content.
    /// </summary>
    class ProbeNode : Node
    {
        public override bool IsValid(object args) { return true; }
        public override void Attach(MHScreen screen, object args) { AttachModalWithCallback(GetResourceSlug("Quests"), screen); }
        public override void Deattach(MHScreen screen, object args) { }
        public override string GetFeatureSlug() { return "QuestsModal"; }
        protected override void CustomModalSetup(GameObject go) { go.AddComponent<Probe>(); }
    }

    /// <summary>
    /// Records the modal events it is handed; shows the close button and finishes by it.
    /// </summary>
    class Probe : MonoBehaviour, IModalEventListener
    {
        ModalViewModel view;
        public void AtModalAttach(ModalChannel.AtModalAttach e) { view = e.modalViewModel; view.ShowCloseButton(); heard.Add("Attach"); }
        public void AtModalShow(ModalChannel.AtModalShow e) { heard.Add("Show"); }
        public void AtModalClickOverlay(ModalChannel.AtModalClickOverlay e) { heard.Add("ClickOverlay"); }
        public void AtModalClickClose(ModalChannel.AtModalTouchClose e) { heard.Add("ClickClose"); view.Finish(); }
        public void AtModalHide(ModalChannel.AtModalHide e) { heard.Add("Hide"); }
        public void AtModalDetach(ModalChannel.AtModalDetach e) { heard.Add("Detach"); }
        public void AtModalEnter(ModalChannel.AtModalEnter e) { heard.Add("Enter"); }
        public void AtModalExit(ModalChannel.AtModalExit e) { heard.Add("Exit"); }
        public void AtModalInAnimationFinished(ModalChannel.AtModalInAnimationFinished e) { heard.Add("InAnimationFinished"); }
        public void AtModalOutAnimationFinished(ModalChannel.AtModalOutAnimationFinished e) { heard.Add("OutAnimationFinished"); }
    }

    const string Screens = "RootScreenContainer/Container/";
    const string Modals = "RootScreenContainer/MainCanvasContainerOverlay/";

    static void Start()
    {
        heard.Clear();
        ConfigManager.ConfigMain.Screen_flow = typeof(StartFlow).AssemblyQualifiedName;
        Host.Boot.Start();
    }

    static void Tap(string path)
    {
        Pointer.Tap(GameObject.Find(path));
        PlayerLoop.Run(1f);
    }

    [Fact]
    public void TheGameBootsThroughTheSplashToTheFirstScreensOfTheStartFlow()
    {
        PlayerLoop.Reset();
        Start();

        Assert.Equal(new[] { "first open", "open SplashScreenLoaderScreen", "open ApplicationRoot", "splash finished",
            "close SplashScreenLoaderScreen", "open NaggingScreen" }, heard);
        Assert.NotNull(GameObject.Find(Modals + "NaggingScreen/Content/Nagging"));
        Assert.Null(GameObject.Find("RootScreenContainer/Container/SplashScreenLoaderScreen"));

        Tap(Modals + "NaggingScreen/CloseButton");
        Assert.Null(GameObject.Find(Modals + "NaggingScreen"));
        Assert.NotNull(GameObject.Find(Screens + "MainMenuScreen/Content/MainMenuPrefab"));
        Assert.Equal("open MainMenuScreen", heard[heard.Count - 1]);
    }

    [Fact]
    public void TheFirstOpenIsTrackedOnceForTheSamePrefs()
    {
        PlayerLoop.Reset();
        Start();
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
            if (t.parent == null)
                Object.DestroyImmediate(t.gameObject);

        Start();

        Assert.DoesNotContain("first open", heard);
        Assert.Equal(1, (int)MHPlayerPrefs.GetPref(PrefType.INT, "FIRST_APP_OPEN_PREFS_KEY", 0));
    }

    [Fact]
    public void ResetStackBringsTheStartScreenBack()
    {
        PlayerLoop.Reset();
        Start();
        Tap(Modals + "NaggingScreen/CloseButton");
        heard.Clear();

        EventBus.Instance.Publish(new NavigationChannel.ResetStack());
        PlayerLoop.Run(1f);

        Assert.Equal(new[] { "close MainMenuScreen", "open MainMenuScreen" }, heard);
        Assert.Single(GameObject.Find("RootScreenContainer/Container").GetComponentsInChildren<ModalViewModel>());
    }

    [Fact]
    public void TheScreenSetInTheSettingsIsTheFirstToOpen()
    {
        PlayerLoop.Reset();
        ConfigManager.ConfigMain.Default_screen_to_start = (int)MainScreen.GameResultsModal;
        try
        {
            Start();
        }
        finally
        {
            ConfigManager.ConfigMain.Default_screen_to_start = -1;
        }

        Assert.Equal(new[] { "open GameResultsScreen" }, heard);
    }

    [Fact]
    public void AModalsListenersHearItsLifeInOrderAndTransitionsHoldWaitingCallbacks()
    {
        PlayerLoop.Reset();
        Start();
        heard.Clear();
        NodeTransitionsViewModel transitions = GameObject.Find("RootScreenContainer").GetComponent<NodeTransitionsViewModel>();

        EventBus.Instance.Publish(new NavigationChannel.Open(new ProbeScreen()));
        transitions.AddCallbackToCurrentTransition(() => heard.Add("transition over"));
        Assert.Equal(new[] { "open ProbeScreen" }, heard.FindAll(h => h.StartsWith("open")));
        Assert.Equal(new[] { "Attach", "Show", "Enter" }, heard.FindAll(h => !h.StartsWith("open")));
        PlayerLoop.Run(1f);
        heard.Remove("open ProbeScreen");
        Assert.Equal(new[] { "Attach", "Show", "Enter", "InAnimationFinished", "transition over" }, heard);

        heard.Clear();
        Tap(Modals + "ProbeScreen/CloseButton");
        Assert.Equal(new[] { "ClickClose", "Hide", "Exit", "close ProbeScreen", "OutAnimationFinished", "Detach" }, heard);
        Assert.Null(GameObject.Find(Modals + "ProbeScreen"));
    }

    [Fact]
    public void SlotsTakePrefabsAndObjectsBeforeThePublishReturns()
    {
        PlayerLoop.Reset();
        Start();
        GameObject owner = new GameObject("Owner");
        new GameObject("slot_a").transform.SetParent(owner.transform, false);
        List<string> attached = new List<string>();
        EventBus.Instance.AddListener<SlotChannel.AfterAttach>(this, e => attached.Add(e.parentSlotName));
        GameObject got = null;

        EventBus.Instance.Publish(new SlotChannel.AttachPrefab("QuestsModal", "Quests", "slot_a", go => got = go, owner));
        Assert.Equal("Owner/slot_a/Quests", Path(got));

        EventBus.Instance.Publish(new SlotChannel.ForceAttachGameObject("slot_b", Manager.ScreenType.Popup, "NaggingModal", "Nagging"));
        Assert.NotNull(GameObject.Find("RootScreenContainer/MainCanvasContainerOverlayDarken/slot_b/Nagging"));
        Assert.Equal(new[] { "slot_a", "slot_b" }, attached);

        EventBus.Instance.Publish(new SlotChannel.DetachPrefab("slot_b"));
        PlayerLoop.Run(0.1f);
        Assert.Equal(0, GameObject.Find("RootScreenContainer/MainCanvasContainerOverlayDarken/slot_b").transform.childCount);
    }

    static string Path(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
            path = t.name + "/" + path;
        return path;
    }
}
