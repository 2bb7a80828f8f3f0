/*
 * Starts navigation from a bootstrap scene object. On Start it sets up the navigation Manager and
 * then publishes one Open event for the chosen start screen. The start screen comes from the
 * inspector field unless the config supplies one.
 */
using Jalbelio.Events;
using UnityEngine;
using Jalbelio.Navigation;
using Jalbelio.Base;
using AlraVex;
namespace Jalbelio.Navigation
{
    // managers should be Setup when at the Inicialization screen
    public class ManagerStarter : MHBehaviour
    { 
        [SerializeField]
        public MainScreen screenToStart;
        private void Start()
        {
            base.Start();
            // Runs before ExecuteNav, so the manager's Setup has returned before any Open event is
            // published.
            Manager.Instance.Setup();
            ExecuteNav();
        }

        private void ExecuteNav()
        {
            // A config value of -1 keeps the inspector value; any other number overrides it.
            if (ConfigManager.ConfigMain.Default_screen_to_start != -1)
            {
                // The int cast is unchecked, so a number that matches none of the cases below
                // leaves the switch without opening any screen.
                screenToStart = (MainScreen)ConfigManager.ConfigMain.Default_screen_to_start;
            }
            switch (screenToStart)
            {
                case MainScreen.Tournament:
                    // Opens ApplicationRoot, which MHScreenFlow registers with an
                    // ApplicationRootNode.
                    eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.ApplicationRoot()));
                    break;
                case MainScreen.ZeroMagicShopModal:
                    eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.MagicShopMetaScreen()));
                    break;
                case MainScreen.TournamentCooldownModal:
                    // The cooldown start time is set to now before the cooldown screen is opened.
                    Jalbelio.Events.EventBus.Instance.Publish(new TournamentChannel.SetCooldownStartTime(DateTimeUtil.GetUnixTimestamp()));
                    eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.TournamentCooldownScreen()));
                    break;
                case MainScreen.TournamentWinModal:
                    eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.TournamentWinScreen(Manager.ScreenType.Modal)));
                    break;
                case MainScreen.FacebookExampleModal:
                    eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.FacebookExampleScreen(Manager.ScreenType.Modal)));
                    break;
                case MainScreen.GameResultsModal:
                    eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.GameResultsScreen(Manager.ScreenType.Modal)));
                    break;
                case MainScreen.TournamentNoTree:
                    eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.TournamentNoTreeMetaScreen()));
                    break;
                case MainScreen.PracticeGame:
                    eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.PracticeGameScreen()));
                    break;
            }
        }

    }
}
