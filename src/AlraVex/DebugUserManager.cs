/*
 * Adds debug menu entries for the local user's AI level and paying status. Start listens for a
 * UserManager announcing itself on the sticky provider channel and keeps that instance. It then
 * publishes six AddDebugFunction events, and each callback reads the stored userManager only when
 * it is invoked.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using MHIAP;
using UnityEngine;
using UnityEngine.Events;

namespace AlraVex {
	public class DebugUserManager : MHBehaviour {
		
		UserManager userManager;

		void Start () {
			base.Start();
			// AddDebug runs inside this listener, so the entries exist only after a UserManager
			// has been received. Each further event on this channel would publish the six entries
			// again.
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<UserManager>>(this, (e) => {
				userManager = e.instance;
				AddDebug();
			});
		}

		

		void AddDebug() {

			eventBus.Publish<DebugChannel.AddDebugFunction>(new DebugChannel.AddDebugFunction{
				name="Reset ai level (default)",
				function=() => {
					userManager.userPlayer.SetLevel(userManager.userPlayer.aiHelper.GetDefaultLevel(), true);
				}
			});

			eventBus.Publish<DebugChannel.AddDebugFunction>(new DebugChannel.AddDebugFunction{
				name="Reset ai level (min)",
				function=() => {
					userManager.userPlayer.SetLevel(GetLorroVel<AutoOpponentLorroVel>().min_level.AsInt, true);
				}
			});
			eventBus.Publish<DebugChannel.AddDebugFunction>(new DebugChannel.AddDebugFunction{
				name="Reset ai level (max)",
				function=() => {
					userManager.userPlayer.SetLevel(GetLorroVel<AutoOpponentLorroVel>().max_level.AsInt, true);
				}
			});

			eventBus.Publish<DebugChannel.AddDebugFunction>(new DebugChannel.AddDebugFunction{
				name="Set paying status nonPayer",
				function=() => {
					// Setting the property writes the value to player prefs and publishes
					// PayingStatusPropertyUpdate, but only when the status actually changes.
					userManager.UserPayingStatus = PayingStatus.nonPayer;
				}
			});
			eventBus.Publish<DebugChannel.AddDebugFunction>(new DebugChannel.AddDebugFunction{
				name="Set paying status regular",
				function=() => {
					userManager.UserPayingStatus = PayingStatus.regular;
				}
			});
			eventBus.Publish<DebugChannel.AddDebugFunction>(new DebugChannel.AddDebugFunction{
				name="Set paying status dolphin",
				function=() => {
					userManager.UserPayingStatus = PayingStatus.dolphin;
				}
			});
		}

	}
}
