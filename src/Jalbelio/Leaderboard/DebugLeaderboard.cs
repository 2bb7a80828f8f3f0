/*
 * Adds leaderboard entries to the debug function menu, in debug builds only. Outside a debug
 * build, Start returns before base.Start, so nothing is registered. The screen-opening entries are
 * published right away. The server entries wait for the LeaderboardManager provider event, because
 * each of them calls that manager through ldbManager.
 */
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using UnityEngine;
using AlraVex;
using Jalbelio.Leaderboard;
using static Jalbelio.Events.DebugChannel;
using static Jalbelio.Navigation.Manager;
using Jalbelio.Navigation;
using UnityEngine.Events;
using Jalbelio.Base;

namespace Jalbelio.Leaderboard
{
	public class DebugLeaderboard : MHBehaviour
	{

        public DebugLeaderboard()
        {

        }

        /// <summary>
        /// Set from the provider event. The server entries are only added after it is assigned, so
        /// their delegates never run with it unset.
        /// </summary>
        LeaderboardManager ldbManager;


        void Start()
        {
            if (!(Debug.isDebugBuild))
            {
                return;
            }
            base.Start();


               EventBus.Instance.AddListener<ProviderRequestAsync<LeaderboardManager>>(this, delegate (ProviderRequestAsync<LeaderboardManager> ev)
                   {
                       ldbManager = ev.instance;                            
                       // Registered inside the handler, so the server entries exist only once a
                       // manager instance is known.
                       AddServerDebug();
                   });

            AddModalDebug();
        }


        void AddModalDebug()
        {

            // Each AddDebugFunction pairs a menu label with the delegate to run for it.
            this.eventBus.Publish(new AddDebugFunction
            {
                name = "Open LDB win",
                function = delegate
                {
                    // The win screen is opened as a modal with only the screen argument, while the
                    // lose and reward entries also pass true.
                    this.eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.LeaderboardWinScreen(ScreenType.Modal)));
                }

            }
            );

            this.eventBus.Publish(new AddDebugFunction
            {
                name = "Open LDB lose",
                function = delegate
                {
                    this.eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.LeaderboardLoseScreen(ScreenType.Modal), true));
                }

            }
            );

            this.eventBus.Publish(new AddDebugFunction
            {
                name = "Open LDB Reward",
                function = delegate
                {
                    this.eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.LeaderboardRewardScreen(ScreenType.Modal), true));
                }

            }
            );




        }

        void AddServerDebug()
        {
            

            this.eventBus.Publish(new AddDebugFunction
            {
                name = "LDB purge",
                function = delegate
                {
                    // Deletes the local user data first, so the data sent next is the state after
                    // deletion.
                    ldbManager.DeleteUserData();                   
                    ldbManager.SendUserDataToServer();
                }

            }
            );

            this.eventBus.Publish(new AddDebugFunction
            {
                name = "LDB +2",
                function = delegate
                {
                    // Adds 2 to the points pending for the global weekly board, then fetches that
                    // board's ranks again.
                    ldbManager.AddOrDeductPointsToIncrement(LeaderboardTypes.Types.GLOBAL_WEEKLY, 2);     
                    ldbManager.FetchRankDataFromServer(LeaderboardTypes.Types.GLOBAL_WEEKLY);
                }

            }
            );

            this.eventBus.Publish(new AddDebugFunction
            {
                name = "LDB fake 5 users",
                function = delegate
                {
                    // MakeFakeUsers takes no arguments; the five comes only from the label.
                    ldbManager.MakeFakeUsers();
                }

            }
            );


            this.eventBus.Publish(new AddDebugFunction
            {
                name = "LDB refresh",
                function = delegate
                {
                    // Refetches the global weekly ranks without changing any points.
                    ldbManager.FetchRankDataFromServer(LeaderboardTypes.Types.GLOBAL_WEEKLY);
                }

            }
            );


        }
			
    }

}
