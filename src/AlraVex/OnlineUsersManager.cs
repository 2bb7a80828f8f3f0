/*
 * Produces a displayed count of online users from configured bounds and the local hour. Start
 * turns the object off when the feature is disabled; otherwise it announces the object as a
 * provider and runs Init once. Init reads the bounds, band hours and jitter from config, registers
 * a split-test listener that can replace the bounds, and picks a base count for the current hour.
 * GetOnlineUsers adds a fresh random jitter to that base on every call and clamps the sum to the
 * bounds.
 */
using System;
using UnityEngine;
using Jalbelio;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.SplitTests;

namespace AlraVex
{
	public class OnlineUsersManager : MHBehaviour
	{
		
		/// <summary>
		/// Guards Init against running twice; it is cleared on destroy.
		/// </summary>
		private bool onlineUsersManagerAlreadyInit;

		private int nightStart = -1;
		private int morningStart = -1;
		private int eveningStart = -1;

		private float roundModifier = -1;

		private int minOnlineUsers = -1;
		private int maxOnlineUsers = -1;

		private int onlineUsers = -1;
		
		void Start()
		{
			base.Start();

			if (!GetLorroVel<OnlineUsersLorroVel> ().enabled.AsBool) 
			{
				gameObject.SetActive (false);
				return;
			}

			EventBus.Instance.Publish (new StickyChannel.ProviderRequestAsync<OnlineUsersManager>(this));

			Init();
		}

		private void OnDestroy()
		{
			onlineUsersManagerAlreadyInit = false;

			EventBus.Instance.RemoveAllListeners(this);
		}
		
		public void Init()
		{
			if(onlineUsersManagerAlreadyInit)
			{
				return;
			}

			minOnlineUsers = GetLorroVel<OnlineUsersLorroVel> ().min_users.AsInt;
			maxOnlineUsers = GetLorroVel<OnlineUsersLorroVel> ().max_users.AsInt;
			roundModifier = GetLorroVel<OnlineUsersLorroVel> ().round_modifer.AsInt;
			nightStart = GetLorroVel<OnlineUsersLorroVel> ().interval_1_start_hour.AsInt;
			morningStart = GetLorroVel<OnlineUsersLorroVel> ().interval_2_start_hour.AsInt;
			eveningStart = GetLorroVel<OnlineUsersLorroVel> ().interval_3_start_hour.AsInt;

			GetIntervalMarginsFromSplitTest ();

			SetValueBasedOnLocalTime();

			onlineUsersManagerAlreadyInit = true;
		}
		
		public int GetOnlineUsers() 
		{
			// Example with bounds of 1300 and 2400: a base of 2380 plus a jitter of 50 gives 2430,
			// which is clamped to 2400.
			return Mathf.Max(minOnlineUsers, Mathf.Min(maxOnlineUsers, onlineUsers + GetCountModifierPerRound()));
		}

		private void GetIntervalMarginsFromSplitTest()
		{
			// The listener replaces min and max whenever the split-test provider is published; the
			// base count below uses the bounds held at that moment, while later clamps use the
			// latest ones.
			EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<SplitTestsManager>> (this, (StickyChannel.ProviderRequestAsync<SplitTestsManager> ev) => 
			{
				if (ev.instance.HasData())
				{
					minOnlineUsers = ev.instance.GetCurrentData().GetValueFor("min_online_users", minOnlineUsers.ToString()).AsInt;
					maxOnlineUsers = ev.instance.GetCurrentData().GetValueFor("max_online_users", maxOnlineUsers.ToString()).AsInt;
					Log("OnlineUsersManager", "online users split test manager data min -max "+minOnlineUsers+"-"+maxOnlineUsers);
				}
			});
		}

		private void SetValueBasedOnLocalTime()
		{
			Logger.Info ("online users getting users based on local time from "+minOnlineUsers+" to "+maxOnlineUsers);
			// With bounds of 1300 and 2400, the middle is 1850 and a third of the range is 366.
			int middleRanger = (minOnlineUsers + maxOnlineUsers) / 2; 
			int thirdOfRange = (maxOnlineUsers - minOnlineUsers) / 3; 
			// Integer Random.Range excludes its upper bound, so the result falls from min up to
			// but not including max.
			int currentOnlineUsers = UnityEngine.Random.Range(minOnlineUsers, maxOnlineUsers);

			if(currentOnlineUsers == 0)
			{
				Debug.LogError("currentOnlineUsers is 0 minOnlineUsers, maxOnlineUsers");
				onlineUsers = maxOnlineUsers;
				return;
			}

			DateTime date = DateTime.Now;

			// These checks run in sequence, so a later matching band overrides an earlier one;
			// with hours 0, 9 and 18, the range is 1850 to 2399 from hour 18, 1300 to 1849 before
			// hour 9, and 1666 to 2033 in between.
			if ( date.Hour >= eveningStart ) 
			{
				currentOnlineUsers = UnityEngine.Random.Range (middleRanger, maxOnlineUsers);
			}
			
			if ( date.Hour >= nightStart && date.Hour < morningStart )
			{
				currentOnlineUsers = UnityEngine.Random.Range (minOnlineUsers, middleRanger);
			}

			if ( date.Hour >= morningStart && date.Hour < eveningStart ) 
			{
				currentOnlineUsers = UnityEngine.Random.Range (minOnlineUsers + thirdOfRange, maxOnlineUsers - thirdOfRange);
			}
			
			onlineUsers = currentOnlineUsers;
			
			// A zero result falls back to the maximum.
			if(onlineUsers == 0)
			{
				Debug.LogError("onlineUsers is 0 (time range)");
				onlineUsers = maxOnlineUsers;
				return;
			}
		}

		private int GetCountModifierPerRound()
		{
			// Float Random.Range includes both ends and the cast truncates toward zero, so a
			// modifier of 70 yields whole values from -70 to 70.
			return (int)UnityEngine.Random.Range(-roundModifier, roundModifier);
		}
	}
}
