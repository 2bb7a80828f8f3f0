using System;
using AlraVex;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.Navigation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;

namespace Host
{
    /// <summary>
    /// What the Unity player does at launch: the build's modules start, the boot scene is made
    /// and its first frames run (ManagerStarter opens the first screen).
    /// </summary>
    public static class Boot
    {
        /// <summary>
        /// Starts the game in the current scene with the module bundle of that slug (null: the
        /// default one). A second start in one process begins with a fresh app-wide bus.
        /// </summary>
        public static void Start(string bundleSlug = null)
        {
            EventBus.Instance.ClearAllEventListeners();
            LorroVelBundle bundle = LorroVelBundle.Load(bundleSlug);
            // The trackers run their first frame before anything else starts, so that they hear the
            // start-up events.
            GameObject tracking = new GameObject("Tracking");
            tracking.AddComponent<GoogleAnalyticsFather>();
            tracking.AddComponent<MHAnalytics.MHAnalyticsSender>();
            tracking.AddComponent<BugsnagSessionInfo>();
            PlayerLoop.Tick(PlayerLoop.FrameSeconds);
            BuildScene();
            bundle.StartApp();
            PlayerLoop.Run(1f);
        }

        /// <summary>
        /// The scene-level managers, an EventSystem, the debug menu, and the UI root (RootScreenContainer) with the
        /// container of each screen type.
        /// </summary>
        static void BuildScene()
        {
            GameObject managers = new GameObject("Managers");
            managers.AddComponent<UIConfig>();
            managers.AddComponent<ManagerStarter>();
            MHModel.mono = managers.AddComponent<ApplicationManager>();
            managers.AddComponent<ApplicationPause>();
            managers.AddComponent<Jalbelio.SplitTests.SplitTestsManager>();
            managers.AddComponent<SoundManager>();
            managers.AddComponent<NotificationsManager>();
            managers.AddComponent<TournamentWithoutCooldownManager>();
            managers.AddComponent<DebugGame>();
            managers.AddComponent<DebugUserManager>();
            managers.AddComponent<Jalbelio.Leaderboard.DebugLeaderboard>();
            GameObject debugMenus = new GameObject("DebugMenus");
            debugMenus.AddComponent<DebugMagic>();
            debugMenus.AddComponent<DebugCoins>();
            debugMenus.AddComponent<TournamentWithoutCooldownDebug>();
            debugMenus.AddComponent<DebugShops>();
            debugMenus.AddComponent<FTUEDebug>();
            new GameObject("DebugConsole").AddComponent<DebugConsoleManager>();
            // Switches its own object off in a build without the back-button module.
            new GameObject("BackButton").AddComponent<BackButtonManager>();

            new GameObject("EventSystem").AddComponent<EventSystem>();
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("DebugModal/Modal")).name = "DebugMenu";

            GameObject root = new GameObject("RootScreenContainer");
            root.AddComponent<Canvas>();
            root.AddComponent<SlotManager>();
            root.AddComponent<NodeTransitionsViewModel>();
            foreach (Manager.ScreenType screenType in Enum.GetValues(typeof(Manager.ScreenType)))
            {
                new GameObject(SlotManager.ContainerFor(screenType)).transform.SetParent(root.transform, false);
            }
            GameObject version = new GameObject("VersionNumber");
            version.transform.SetParent(root.transform, false);
            version.AddComponent<Text>();
            version.AddComponent<VersionNumberDetector>();
        }
    }
}
