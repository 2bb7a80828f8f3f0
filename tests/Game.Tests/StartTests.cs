/*
 * Boots the game the way the host does and checks the navigation flow: splash to main menu, the
 * tutorial, back presses, pause handling, modal life cycles and slots. Start resets or empties the
 * scene, hangs a Recorder in it and boots. The Recorder and the Probe append event names to the
 * shared heard list, which the tests compare in order. The other test classes reach the path
 * constants and the Find, Tap, Text and Back helpers through using static. Every tap or back press
 * runs a second of the player loop, so the screen change it starts has settled.
 */
using System.Collections.Generic;
using AlraVex;
using Jalbelio.Events;
using Jalbelio.Framework.FTUE;
using Jalbelio.Navigation;
using MHSplashScreenLoader;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

/// <summary>
/// The game started as the host starts it, on the app's own flow (MHScreenFlow).
/// </summary>
public class StartTests
{
    /// <summary>
    /// Full screens sit under Container and modals under the overlay canvas; test paths are built
    /// from these prefixes.
    /// </summary>
    public const string Screens = "RootScreenContainer/Container/";
    public const string Modals = "RootScreenContainer/MainCanvasContainerOverlay/";
    public const string DebugActions = "DebugMenu/ScrollView/Content/Functions/";

    /// <summary>
    /// Being static, the list keeps events across tests until Start clears it. Tests that clear it
    /// midway compare only what followed.
    /// </summary>
    public static readonly List<string> heard = new List<string>();

    /// <summary>
    /// Hears the start from its first frame (its Start runs before ManagerStarter's).
    /// </summary>
    class Recorder : MonoBehaviour
    {
        void Start()
        {
            // Each listener is tied to this component and appends a short name. Opens carry the
            // screen's type name and closes the sender's.
            IEventBus bus = EventBus.Instance;
            bus.AddListener<NavigationChannelTournament.FirstAppOpenTracking>(this, e => heard.Add("first open"));
            bus.AddListener<MHSplashScreenLoaderChannel.SplashScreenLoaderFinished>(this, e => heard.Add("splash finished"));
            bus.AddListener<NavigationChannel.AutoOpen>(this, e => heard.Add("open " + e.screen.GetType().Name));
            bus.AddListener<NavigationChannel.AutoClose>(this, e => heard.Add("close " + e.sender.GetType().Name));
            bus.AddListener<ApplicationChannel.ApplicationPaused>(this, e => heard.Add("app paused"));
            bus.AddListener<ApplicationChannel.ApplicationResumed>(this, e => heard.Add("app resumed"));
            bus.AddListener<GameChannel.PauseGame>(this, e => heard.Add("game paused"));
            bus.AddListener<GameChannel.ResumeGame>(this, e => heard.Add("game resumed"));
            bus.AddListener<GameChannel.StopGame>(this, e => heard.Add("game stopped"));
        }
    }

    /// <summary>
    /// Opens and closes of this screen are heard as ProbeScreen, the name under which ProbeNode is
    /// registered.
    /// </summary>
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
        /// <summary>
        /// The Probe is added during modal setup, before the attach event, so it hears the modal's
        /// whole life.
        /// </summary>
        protected override void CustomModalSetup(GameObject go) { go.AddComponent<Probe>(); }
    }

    /// <summary>
    /// Records the modal events it is handed; shows the close button and finishes by it.
    /// </summary>
    class Probe : MonoBehaviour, IModalEventListener
    {
        ModalViewModel view;
        /// <summary>
        /// AtModalAttach has to come first, because it stores the view that AtModalClickClose later
        /// finishes.
        /// </summary>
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

    /// <summary>
    /// A returning player's prefs: the tutorial (the main FTUE) is behind them.
    /// </summary>
    public static void PastTheTutorial()
    {
        MHPlayerPrefs.SetPref(PrefType.BOOL, "ftue_finished_main", true);
    }

    /// <summary>
    /// Starts the game on a returning player's fresh prefs (or a new player's, or on those of the
    /// last start, in an emptied scene), with the first screen of that number in the settings (-1:
    /// the inspector's, the tournament).
    /// </summary>
    public static void Start(bool keepPrefs = false, int firstScreen = -1, bool newPlayer = false)
    {
        // With keepPrefs only the scene is cleared. Otherwise the reset clears prefs too, and
        // unless newPlayer is set the tutorial is marked finished so the boot skips it.
        if (keepPrefs)
        {
            EmptyTheScene();
        }
        else
        {
            PlayerLoop.Reset();
            if (!newPlayer)
                PastTheTutorial();
        }
        // heard is cleared before the Recorder is created, so it holds only this boot's events.
        heard.Clear();
        new GameObject("Recorder").AddComponent<Recorder>();
        // The screen flow is chosen by its assembly-qualified type name.
        ConfigManager.ConfigMain.Screen_flow = typeof(MHScreenFlow).AssemblyQualifiedName;
        ConfigManager.ConfigMain.Default_screen_to_start = firstScreen;
        try
        {
            Host.Boot.Start();
        }
        finally
        {
            // The first screen goes back to -1 in finally, so a later Start, even after a boot
            // that throws, falls back to the inspector's screen.
            ConfigManager.ConfigMain.Default_screen_to_start = -1;
        }
    }

    /// <summary>
    /// Destroys every root GameObject, inactive ones too; the prefs stay.
    /// </summary>
    internal static void EmptyTheScene()
    {
        // Passing true includes inactive objects. Destroying only the roots takes their children
        // along, and DestroyImmediate clears them before the next boot.
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>(true))
            if (go.transform.parent == null)
                Object.DestroyImmediate(go);
    }

    /// <summary>
    /// From the start to the main menu, past the interstitial and the nagging screen.
    /// </summary>
    public static void ToTheMainMenu()
    {
        Start();
        Tap(Modals + "XPromoInterstitialScreen/CloseButton");
        // Closing the interstitial brings up the nagging screen, and closing that leads to the
        // main menu.
        Tap(Modals + "NaggingScreen/CloseButton");
    }

    public static GameObject Find(string path)
    {
        GameObject found = GameObject.Find(path);
        // Fails the test with the missing path instead of handing back null.
        Assert.True(found != null, "no " + path);
        return found;
    }

    public static void Tap(string path)
    {
        Pointer.Tap(Find(path));
        // A second of loop time lets the screen change started by the tap run its course.
        PlayerLoop.Run(1f);
    }

    public static string Text(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    public static void Back()
    {
        // Escape is the back key; the following second lets the close complete.
        Keyboard.Press(KeyCode.Escape);
        PlayerLoop.Run(1f);
    }

    [Fact]
    public void TheGameBootsThroughTheSplashAndTheStartFlowsScreensOneAfterAnotherToTheMainMenu()
    {
        Start();
        // By the time Start returns, the splash has opened with the application root behind it,
        // finished and closed, and the interstitial is up.
        Assert.Equal(new[] { "first open", "open SplashScreenLoaderScreen", "open ApplicationRoot", "splash finished",
            "close SplashScreenLoaderScreen", "open XPromoInterstitialScreen" }, heard);
        Assert.Null(GameObject.Find(Screens + "SplashScreenLoaderScreen"));

        heard.Clear();
        Tap(Modals + "XPromoInterstitialScreen/CloseButton");
        Tap(Modals + "NaggingScreen/CloseButton");
        Assert.Equal(new[] { "close XPromoInterstitialScreen", "open NaggingScreen", "close NaggingScreen", "open MainMenuScreen" }, heard);
        Assert.NotNull(GameObject.Find(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton"));
        Assert.Null(GameObject.Find(Modals + "NaggingScreen"));
    }

    [Fact]
    public void ANewPlayersTutorialShowsItsSlidesInTurnEachToldAndTrackedAndItsLastStartsThePracticeGame()
    {
        List<string> told = new List<string>();
        string log = SoundTests.Logged(() =>
        {
            // Start runs inside Logged, so the whole boot's console output can be searched for
            // missing prefabs.
            Start(newPlayer: true);
            EventBus.Instance.AddListener<FTUENavigationChannel.FTUEPageChangeStarted>(this, e => told.Add("page " + e.fromPageId + ">" + e.toPageId));
            EventBus.Instance.AddListener<FtueChannel.FtueStepUpdated>(this, e => told.Add("step " + e.newValue));
            Tap(Modals + "XPromoInterstitialScreen/CloseButton");
            Tap(Modals + "NaggingScreen/CloseButton");
            Tap(Modals + "QuestsScreen/CloseButton");
        });
        Assert.DoesNotContain("no prefab", log);
        // A new player goes from the quests screen into the tutorial instead of the main menu.
        Assert.Equal(new[] { "close QuestsScreen", "open FTUEScreen" }, heard.GetRange(heard.Count - 2, 2));
        Assert.DoesNotContain("open MainMenuScreen", heard);
        const string tutorial = Modals + "FTUEScreen/Content/FTUE/";
        Tap(tutorial + "NextButton");
        Assert.Null(GameObject.Find(tutorial + "Slides/Slide1"));
        Assert.NotNull(GameObject.Find(tutorial + "Slides/Slide2"));
        Tap(tutorial + "NextButton");
        // After two Next taps, the main tutorial is not yet stored as finished.
        Assert.False(new FtueStorageDefaultMobile().HasFinished("main"));
        heard.Clear();

        Tap(tutorial + "NextButton");
        // told covers the whole tutorial: each page change is followed by its step update,
        // starting at page 0.
        Assert.Equal(new[] { "page 0>0", "step 1", "page 0>1", "step 2", "page 1>2", "step 3" }, told);
        // Each slide is tracked once, in order.
        Assert.Equal(new[] { "Ftue/Tutorial/Slide 1", "Ftue/Tutorial/Slide 2", "Ftue/Tutorial/Slide 3" }, TrackingTests.Hits().FindAll(h => h.StartsWith("Ftue/Tutorial")));
        Assert.True(new FtueStorageDefaultMobile().HasFinished("main"));
        Assert.Equal("close FTUEScreen", heard[0]);
        Assert.Contains("open PracticeGameScreen", heard);
        Assert.NotNull(GameObject.Find(Modals + "GameStartScreen"));
    }

    [Fact]
    public void BackClosesTheTopModalOnceTheSplashHasFinishedOnePressPerHalfSecond()
    {
        Start(firstScreen: (int)MainScreen.TournamentWinModal);
        Back();
        // With the tournament-win modal as the first screen, this back press leaves it open.
        Assert.NotNull(GameObject.Find(Modals + "TournamentWinScreen"));

        Start();
        Back();
        Assert.NotNull(GameObject.Find(Modals + "NaggingScreen"));
        // The two presses come 0.3 s apart. Only the first closes the nagging screen; the second
        // falls within the half second and is ignored, so the main menu stays open.
        Keyboard.Press(KeyCode.Escape);
        PlayerLoop.Run(0.3f);
        Keyboard.Press(KeyCode.Escape);
        PlayerLoop.Run(1f);
        Assert.Equal(new[] { "close XPromoInterstitialScreen", "open NaggingScreen", "close NaggingScreen", "open MainMenuScreen" },
            heard.GetRange(heard.Count - 4, 4));
    }

    [Fact]
    public void ResetStackBringsTheStartFlowBack()
    {
        ToTheMainMenu();
        heard.Clear();

        EventBus.Instance.Publish(new NavigationChannel.ResetStack());
        PlayerLoop.Run(1f);

        // ResetStack closes the main menu and opens it again, leaving a single modal view model
        // under the container.
        Assert.Equal(new[] { "close MainMenuScreen", "open MainMenuScreen" }, heard);
        Assert.Single(GameObject.Find("RootScreenContainer/Container").GetComponentsInChildren<ModalViewModel>());
    }

    [Fact]
    public void EachFirstScreenSetInTheSettingsOpens()
    {
        var firstScreens = new Dictionary<MainScreen, string>
        {
            { MainScreen.Tournament, "ApplicationRoot" },
            { MainScreen.TournamentCooldownModal, "TournamentCooldownScreen" },
            { MainScreen.TournamentWinModal, "TournamentWinScreen" },
            { MainScreen.FacebookExampleModal, "FacebookExampleScreen" },
            { MainScreen.GameResultsModal, "GameResultsScreen" },
            { MainScreen.TournamentNoTree, "TournamentRoundScreen" },
            { MainScreen.PracticeGame, "PracticeGameScreen" }
        };
        foreach (KeyValuePair<MainScreen, string> first in firstScreens)
        {
            // Each key boots straight to its screen, which opens before the splash is heard to
            // finish.
            Start(firstScreen: (int)first.Key);
            Assert.Contains("open " + first.Value, heard);
            // IndexOf is not -1 here because the Contains assert above passed.
            Assert.DoesNotContain("splash finished", heard.GetRange(0, heard.IndexOf("open " + first.Value)));
        }
    }

    [Fact]
    public void PauseAndResumeAreToldAndALongBackgroundDuringARoundResetsTheStack()
    {
        ToTheMainMenu();
        // Resuming an app that was never paused tells nothing.
        PlayerLoop.SetApplicationPaused(false);
        Assert.DoesNotContain("app resumed", heard);
        PlayerLoop.SetApplicationPaused(true);
        PlayerLoop.SetApplicationPaused(false);
        // Both on pause and on resume, the game is told before the app.
        Assert.Equal(new[] { "game paused", "app paused", "game resumed", "app resumed" }, heard.GetRange(heard.Count - 4, 4));

        // Play, then close the quests and game-start screens to reach the practice round.
        Tap(Screens + "MainMenuScreen/Content/MainMenuPrefab/PlayButton");
        Tap(Modals + "QuestsScreen/CloseButton");
        Tap(Modals + "GameStartScreen/CloseButton");
        PlayerLoop.SetApplicationPaused(true);
        ApplicationManager manager = Object.FindObjectOfType<ApplicationManager>();
        System.Reflection.FieldInfo wentToBackground = typeof(ApplicationManager).GetField("timeAppWentToBg", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // The private background timestamp is moved 1000 earlier, so the background looks long
        // without any waiting.
        wentToBackground.SetValue(manager, (int)wentToBackground.GetValue(manager) - 1000);
        heard.Clear();
        PlayerLoop.SetApplicationPaused(false);
        PlayerLoop.Run(1f);

        // After a long background during a round, the game resumes and is stopped, the practice
        // screen closes, and the stack ends on the main menu.
        Assert.Equal(new[] { "game resumed", "game stopped" }, heard.GetRange(0, 2));
        Assert.Contains("close PracticeGameScreen", heard);
        Assert.Equal("open MainMenuScreen", heard[heard.Count - 1]);
        Assert.Null(GameObject.Find(Screens + "PracticeGameScreen"));
    }

    [Fact]
    public void AModalsListenersHearItsLifeInOrderAndTransitionsHoldWaitingCallbacks()
    {
        Start();
        // Registers ProbeNode under the ProbeScreen name, so opening a ProbeScreen attaches the
        // quests prefab with a Probe on it.
        EventBus.Instance.Publish(new StickyChannel.RegisterNode("ProbeScreen", new ProbeNode()));
        heard.Clear();
        NodeTransitionsViewModel transitions = GameObject.Find("RootScreenContainer").GetComponent<NodeTransitionsViewModel>();

        EventBus.Instance.Publish(new NavigationChannel.Open(new ProbeScreen()));
        // The callback joins the transition the open just started, and it runs only after the
        // in-animation has finished.
        transitions.AddCallbackToCurrentTransition(() => heard.Add("transition over"));
        Assert.Equal(new[] { "open ProbeScreen" }, heard.FindAll(h => h.StartsWith("open")));
        // Attach, Show and Enter arrive during Publish; InAnimationFinished and the callback need
        // loop time.
        Assert.Equal(new[] { "Attach", "Show", "Enter" }, heard.FindAll(h => !h.StartsWith("open")));
        PlayerLoop.Run(1f);
        heard.Remove("open ProbeScreen");
        Assert.Equal(new[] { "Attach", "Show", "Enter", "InAnimationFinished", "transition over" }, heard);

        heard.Clear();
        Tap(Modals + "ProbeScreen/CloseButton");
        // Closing runs the close click, hide and exit, then the navigation close, then the
        // out-animation and the detach.
        Assert.Equal(new[] { "ClickClose", "Hide", "Exit", "close ProbeScreen", "OutAnimationFinished", "Detach" }, heard);
        Assert.Null(GameObject.Find(Modals + "ProbeScreen"));
    }

    [Fact]
    public void SlotsTakePrefabsAndObjectsBeforeThePublishReturns()
    {
        Start();
        GameObject owner = new GameObject("Owner");
        new GameObject("slot_a").transform.SetParent(owner.transform, false);
        List<string> attached = new List<string>();
        EventBus.Instance.AddListener<SlotChannel.AfterAttach>(this, e => attached.Add(e.parentSlotName));
        GameObject got = null;

        // The attach callback has already run by the time Publish returns, so got is set, placed
        // under slot_a of the owner.
        EventBus.Instance.Publish(new SlotChannel.AttachPrefab("QuestsModal", "Quests", "slot_a", go => got = go, owner));
        Assert.Equal("Owner/slot_a/Quests", Path(got));

        // A Popup attach puts the object under slot_b of the darkened overlay.
        EventBus.Instance.Publish(new SlotChannel.ForceAttachGameObject("slot_b", Manager.ScreenType.Popup, "NaggingModal", "Nagging"));
        Assert.NotNull(GameObject.Find("RootScreenContainer/MainCanvasContainerOverlayDarken/slot_b/Nagging"));
        Assert.Equal(new[] { "slot_a", "slot_b" }, attached);

        EventBus.Instance.Publish(new SlotChannel.DetachPrefab("slot_b"));
        // Detaching takes loop time; afterwards slot_b remains, but with no children.
        PlayerLoop.Run(0.1f);
        Assert.Equal(0, GameObject.Find("RootScreenContainer/MainCanvasContainerOverlayDarken/slot_b").transform.childCount);
    }

    static string Path(GameObject go)
    {
        // Joins the names from the root down with slashes, the form that GameObject.Find takes.
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
            path = t.name + "/" + path;
        return path;
    }
}
