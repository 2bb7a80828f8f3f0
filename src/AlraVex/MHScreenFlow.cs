/*
 * Defines the game's navigation graph in two parts. The constructor builds a table keyed by the
 * simple type name of a meta screen, and each key holds an ordered array of screen instances;
 * GetScreens hands out that same table. Setup publishes one RegisterNode event per screen name on
 * the given bus, pairing the name either with the node object that backs it or with null. Every
 * name registered with null is also a key of the table. The two parts are joined only by type-name
 * strings, so a key, an entry and a registration refer to the same screen when their types share a
 * Name.
 */
using System;
using System.Collections.Generic;
using Jalbelio.Navigation;
using Jalbelio.Events;
using UnityEngine;
using StickyChannel = Jalbelio.Events.StickyChannel;

namespace AlraVex
{

    /// <summary>
    /// Implements IScreenFlow with one table built at construction. Setup never touches that table,
    /// so Setup and GetScreens can be called in either order.
    /// </summary>
    public class MHScreenFlow : IScreenFlow
    {
        /// <summary>
        /// Keys come from Type.Name. For a nested type such as
        /// MHNavigationChannel.MainMenuMetaScreen this is just "MainMenuMetaScreen", with no outer
        /// class or namespace, so two screen types with the same simple name would share one key.
        /// Each array keeps the order in which its screens are listed below.
        /// </summary>
        private Dictionary<string, MHScreen[]> screenFlow;

        // all dependecies and screens from the MH_SCREEN_FLOW Navflow must be mapped
        public MHScreenFlow()
        {
            // The collection initializer adds each pair with Dictionary.Add, so listing the same
            // key twice throws ArgumentException when the flow is constructed. A screen type may
            // still appear in any number of arrays; LeaderboardLoseScreen sits in three of them.
            // Some entries are keys in their own right: TournamentMetaScreen ends the
            // ApplicationStartMetaScreen and AfterWinTournamentMetaScreen arrays and has its own
            // array, and MainMenuMetaScreen sits inside the TournamentBeforeMetaScreen array.
            // NarrowLossShopScreen and DebugModalScreen are keys whose only entry is their own
            // type. Each entry object is created once, here.
            screenFlow = new Dictionary<string, MHScreen[]>
            {
                // APP START STUF
                { typeof (MHNavigationChannel.ApplicationStartMetaScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.SplashScreenLoaderScreen(),
                        new MHNavigationChannel.TournamentBeforeMetaScreen(),
                        new MHNavigationChannel.TournamentMetaScreen()
                    }
                },    
                //MAIN MENU FLOW
                { typeof (MHNavigationChannel.TournamentBeforeMetaScreen).Name, new MHScreen[]
                    {
                        new CrossPromo.XPromoInterstitialScreen(Manager.ScreenType.Modal, new CrossPromo.XPromoArgs()
                        {
                            type = CrossPromo.MHxPromo.Type.INTERSTITIAL,
                            placementZone = CrossPromo.MHxPromo.PlacementZone.INTERSTITIAL_BEFORE_NAGGING,
                            fromFlow = true
                        }),
                        new MHNavigationChannel.NaggingScreen(Manager.ScreenType.Modal),
                        new MHNavigationChannel.LeaderboardRewardScreen(Manager.ScreenType.Modal),
                        new MHNavigationChannel.MainMenuMetaScreen(),
                        new MHNavigationChannel.QuestsScreen(Manager.ScreenType.Modal),
                        new MHNavigationChannel.FTUEScreen(Manager.ScreenType.Modal),
                        new MHNavigationChannel.PracticeGameScreen(Manager.ScreenType.Screen),
                        new MHNavigationChannel.LeaderboardLoseScreen(Manager.ScreenType.Modal)
                    }
                },
                { typeof (MHNavigationChannel.AfterWinTournamentMetaScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.RateUsScreen(Manager.ScreenType.Modal),
                        new MHNavigationChannel.TournamentMetaScreen()
                    }
                },
                { typeof (MHNavigationChannel.AfterLoseTournamentMetaScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.LeaderboardLoseScreen(Manager.ScreenType.Modal),
                        new MHNavigationChannel.TournamentMetaScreen()
                    }
                },
                { typeof (MHNavigationChannel.XpromoMetaScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.XpromoScreen(Manager.ScreenType.Modal),
                    }
                },
                    // MAIN MENU TO TOURNAMENT        
                {  
                    typeof (MHNavigationChannel.TournamentMetaScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.TournamentTreeScreen(Manager.ScreenType.Modal),
                        new MHNavigationChannel.TournamentRoundScreen(Manager.ScreenType.Screen)
                    }
                },    
                // RESULT TOURNAMENT WIN/LOSE FLOW                
                {  
                    typeof (MHNavigationChannel.TournamentAfterMetaScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.TournamentTreeScreen(Manager.ScreenType.Modal),
                        new MHNavigationChannel.TournamentWinScreen(Manager.ScreenType.Modal)
                    }
                },   
                {  
                    typeof (MHNavigationChannel.TournamentWinMetaScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.TournamentTreeEndTransitionScreen(Manager.ScreenType.Modal),
                        new MHNavigationChannel.TournamentWinTransitionScreen(Manager.ScreenType.Modal),
                        new MHNavigationChannel.LeaderboardWinScreen(Manager.ScreenType.Modal)
                    }
                },  
                {  
                    typeof (MHNavigationChannel.TournamentLoseMetaScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.LeaderboardLoseScreen(Manager.ScreenType.Modal)
                    }
                },
                // RESULTS WIN/LOSS MAGIC SHOP FLOW                 
                {
                    typeof (MHNavigationChannel.MagicShopMetaScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.MagicShopScreen(Manager.ScreenType.Modal)
                    }
                },
                // Modal GameStart from stack
                {  
                    typeof (MHNavigationChannel.GameStartMetaScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.GameStartScreen(Manager.ScreenType.Modal),
                    }
                },
                {  
                    typeof (MHNavigationChannel.NarrowLossShopScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.NarrowLossShopScreen(Manager.ScreenType.Modal),
                    }
                },
                {  
                    typeof (MHNavigationChannel.GameEndMetaScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.FourKingsAnimationScreen(Manager.ScreenType.Modal),                        
                        new MHNavigationChannel.GameResultsScreen(Manager.ScreenType.Modal),
                        new MHNavigationChannel.AfterPracticeScreen(Manager.ScreenType.Modal)
                    }
                },
                    // MAIN MENU TO PRACTICE     
                {  
                    typeof (MHNavigationChannel.TournamentNoTreeMetaScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.TournamentRoundScreen(Manager.ScreenType.Screen)
                    }
                },
                {  
                    typeof (MHNavigationChannel.MainMenuMetaScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.MainMenuScreen(Manager.ScreenType.Screen)
                    }
                },
                {  
                    typeof (MHNavigationChannel.DebugModalScreen).Name, new MHScreen[]
                    {
                        new MHNavigationChannel.DebugModalScreen(Manager.ScreenType.Popup)
                    }
                },
            };
       
        }

        // events should be sent for each depedency node
        public void Setup(Jalbelio.Navigation.Manager nav, IEventBus bus)
        {
            // Each call builds fresh node objects, so a second call to Setup publishes new node
            // instances rather than earlier ones. ApplicationRoot is registered with a node but is
            // not a key of the table; ManagerStarter opens it for the Tournament start screen.
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.ApplicationRoot).Name, new ApplicationRootNode()));
            // Every name registered with null in this method is also a key of the screen table,
            // and that table is the only place in this class where their contents are listed.
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.ApplicationStartMetaScreen).Name, null));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.TournamentBeforeMetaScreen).Name, null));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.XpromoMetaScreen).Name, null));

            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.TournamentAfterMetaScreen).Name, null));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.TournamentWinMetaScreen).Name, null));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.TournamentLoseMetaScreen).Name, null));
            // Unlike the other meta screens here, TournamentMetaScreen is both a key of the table
            // and registered with a node. TournamentNoTreeMetaScreen below gets its own separate
            // TournamentMetaScreenNode instance.
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.TournamentMetaScreen).Name, new TournamentMetaScreenNode()));

            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.MagicShopMetaScreen).Name, null));

            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.GameStartMetaScreen).Name, null));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.GameEndMetaScreen).Name, null));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.TournamentNoTreeMetaScreen).Name, new TournamentMetaScreenNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.MainMenuMetaScreen).Name, null));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.AfterWinTournamentMetaScreen).Name, null));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.AfterLoseTournamentMetaScreen).Name, null));

            // From here on, each name gets its own node instance. TournamentRoundScreen is listed
            // in both the TournamentMetaScreen and TournamentNoTreeMetaScreen arrays, and both
            // name the screen registered here with a GameNode.
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.TournamentRoundScreen).Name, new GameNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.TournamentTreeScreen).Name, new TournamentTreeNode()));
            // Uses the same node class as TournamentTreeScreen, built with true.
            // FTUEScreenAfterFTUE below follows the same pattern with FTUENode(true).
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.TournamentTreeEndTransitionScreen).Name, new TournamentTreeNode(true)));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.TournamentWinTransitionScreen).Name, new TournamentWinTransitionNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.TournamentWinScreen).Name, new TournamentWinNode()));
            // TournamentCooldownScreen is registered but appears in no array of the table;
            // ManagerStarter opens it directly for the TournamentCooldownModal start screen.
            // FacebookExampleScreen is in the same position.
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.TournamentCooldownScreen).Name, new TournamentCooldownNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.LeaderboardWinScreen).Name, new LeaderboardWinNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.LeaderboardLoseScreen).Name, new LeaderboardLoseNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.XpromoScreen).Name, new XpromoNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.MagicShopScreen).Name, new MagicShopNode()));
            // NarrowLossShopScreen is registered with a node and is also a key of the table, whose
            // array holds only itself.
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.NarrowLossShopScreen).Name, new NarrowLossShopNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.GameStartScreen).Name, new GameStartNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.GameResultsScreen).Name, new GameResultsNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.MainMenuScreen).Name, new MainMenuNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.NaggingScreen).Name, new NaggingScreenNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.LeaderboardRewardScreen).Name, new LeaderboardRewardNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.RateUsScreen).Name, new RateUsNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.FTUEScreen).Name, new FTUENode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.FTUEScreenAfterFTUE).Name, new FTUENode(true)));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.PracticeGameScreen).Name, new PracticeGameNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.AfterPracticeScreen).Name, new AfterPracticeNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.SplashScreenLoaderScreen).Name, new SplashScreenLoaderNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.FourKingsAnimationScreen).Name, new FourKingsAnimationNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.QuestsScreen).Name, new QuestsNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.DebugModalScreen).Name, new DebugModalNode()));
            // QuitScreen and QuitMenuScreen are registered here but are neither keys nor entries
            // of the table.
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.QuitScreen).Name, new QuitScreenNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.QuitMenuScreen).Name, new QuitMenuNode()));
            bus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.FacebookExampleScreen).Name, new FacebookExampleNode()));
           
        }

        // for dynamic screen flows building
        public Dictionary<string, MHScreen[]> GetScreens()
        {
            // Returns the field itself, not a copy, so any change a caller makes to the dictionary
            // or its arrays is seen by every later caller.
            return screenFlow;
        }

    }
}
