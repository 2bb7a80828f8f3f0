/*
 * Caches the latest leaderboard rank data for each leaderboard type, and keeps in player prefs a
 * count of points earned but not yet sent to the leaderboard web API. FetchRankDataFromServer
 * removes those pending points from the stored count and sends them with a Ranks request. On
 * success it caches the parsed LeaderboardRanksServerData, saves the current and last-week version
 * numbers, and publishes a RankUpdate event; on failure it puts the points back. The
 * pending-points key includes the current version, which comes from the cached rank data or, when
 * nothing is cached, from the saved version pref. Fetches need connectionEstablied to be true and
 * run one at a time under rankRequestInprogress.
 */
using UnityEngine;
using Jalbelio.Events;
using System;
using System.Collections.Generic;
using AlraVex;
using SimpleJSON;
using Jalbelio.Leaderboard;
using Jalbelio.Base;

namespace Jalbelio.Leaderboard
{
	public class LeaderboardBase : MHModel
	{
		/// <summary>
		/// Set when a Ranks request starts and cleared in both callbacks; while it is true, further
		/// fetches are dropped with a warning rather than queued.
		/// </summary>
		public bool rankRequestInprogress { get; protected set; } = false;

		/// <summary>
		/// Nothing in this class sets this to true, so until a subclass does, every fetch is turned
		/// into a SendUserDataToServer call.
		/// </summary>
		public bool connectionEstablied { get; protected set; } = false;

		/// <summary>
		/// Holds the last successful parse for each type; a fetch removes the entry when it starts,
		/// so during a request version lookups fall back to player prefs.
		/// </summary>
		protected Dictionary <LeaderboardTypes.Types, LeaderboardRanksServerData> currentRank = new Dictionary<LeaderboardTypes.Types, LeaderboardRanksServerData>();

		public LeaderboardBase()
		{
		}

		/// <summary>
		/// Returns null both when the type was never fetched and while a fetch for it is in flight.
		/// </summary>
		public LeaderboardRanksServerData GetLatestRank(LeaderboardTypes.Types type)
		{

			if (currentRank.ContainsKey(type))
				return currentRank[type];

			return null;
		}

		/// <summary>
		/// When not connected it still answers from the cache, but first asks SendUserDataToServer
		/// to retry.
		/// </summary>
		public bool HasRanksFor(LeaderboardTypes.Types type)
		{
			if (!connectionEstablied)
			{
				Debug.LogWarning("Ignored HasRanksFor (connectionEstablied is false) - retry userData");
				this.SendUserDataToServer();
				
			}
			return currentRank.ContainsKey(type);
		}

		/// <summary>
		/// A win adds one pending GLOBAL_WEEKLY point before fetching, so that point is sent with
		/// the same request; a loss only refreshes the ranks.
		/// </summary>
		protected void AtTournamentEnded(TournamentChannel.TournamentEnded ev)
		{
			if (ev.userWon)
			{
				AddOrDeductPointsToIncrement(LeaderboardTypes.Types.GLOBAL_WEEKLY, 1);
				FetchRankDataFromServer(LeaderboardTypes.Types.GLOBAL_WEEKLY);

			}
			else {
				FetchRankDataFromServer(LeaderboardTypes.Types.GLOBAL_WEEKLY);
			}
		}

		/// <summary>
		/// The base version throws UnityException, so a subclass must override it, because
		/// HasRanksFor and FetchRankDataFromServer call it whenever connectionEstablied is false.
		/// </summary>
		public virtual void SendUserDataToServer()
		{
			throw new UnityException("Not implemented");
		}

		/// <summary>
		/// Example: with 3 pending points, the stored count drops to 0 and the request sends
		/// points=3; on failure the 3 are added back, and on success they stay sent. Points earned
		/// while the request runs build up on top of 0, so they are not sent twice.
		/// </summary>
		public void FetchRankDataFromServer(LeaderboardTypes.Types type)
		{
			if (!connectionEstablied)
			{
				Debug.LogWarning("Ignored FetchRankDataFromServer (connectionEstablied is false)");
				SendUserDataToServer();
				return;
			}

			if (rankRequestInprogress)
			{
				Debug.LogWarning("Ignored FetchRankDataFromServer (rankRequestInprogress is true)");
				return;
			}

			// Set before the request so that any fetch started before a callback runs is ignored.
			rankRequestInprogress = true;

			// Minimize increment points in RAM
			int incrementPointsForServer = GetPointsToIncrement(type);
			AddOrDeductPointsToIncrement(type, -incrementPointsForServer);
			// With the entry gone, GetCurrentVersion reads the ldb_last_known_version_ pref, so
			// the restore in the fail callback uses the same key the deduction used.
			currentRank.Remove(type);

			GetRanks(type, new WebRequest.WebRequestCallback(/* Callback */ (WebRequest.Result result) =>
			{
				var ranks = new LeaderboardRanksServerData(type, result.GetResponseAsJSON());
				// Stored before the event is published, so subscribers calling GetLatestRank see
				// the new data.
				currentRank[type] = ranks;

				if (ranks.HasLastVersionData())
				{
					AfterRanksUpdate(type, ranks.GetLastVersionVersion(), ranks.GetLastVersionReward());
					// Saved so that GetLastVersion still works when no rank data is cached, for
					// example after a restart.
					MHPlayerPrefs.SetPref(PrefType.INT, "ldb_last_week_version_" + type.ToString(), ranks.GetLastVersionVersion());
				}

				// Once this version changes, the pending-points key changes with it, so later
				// reads and writes use a fresh count.
				MHPlayerPrefs.SetPref(PrefType.INT, "ldb_last_known_version_" + type.ToString(), ranks.GetCurrentVersion());

				if (enabledLogging)
				{
					foreach (var row in ranks.modalRanks3)
					{
						Debug.LogFormat("LDB Rank {0}=>{1} Points {2}=>{3} Name {4}", row.visibleRankBeforeAnim, row.visibleRankAfterAnim, row.visiblePointsBeforeAnim, row.visiblePointsAfterAnim, row.name);
					}
					if (ranks.HasLastVersionData())
					{
						Debug.LogFormat("LDB Last week #{0} points {1} magic reward: {2} ldb version {3}", ranks.GetLastVersionRank(), ranks.GetLastVersionPoints(), ranks.GetLastVersionReward(), ranks.GetLastVersionVersion());
					}
				}

				Jalbelio.Events.EventBus.Instance.Publish(new LeaderboardChannel.RankUpdate(type, currentRank[type]));

				rankRequestInprogress = false;

			}, /* FailCallback */ (WebRequest.Result result) =>
			{
				// The pending points are restored before the throw below, so they survive even
				// when the failure raises an exception.
				rankRequestInprogress = false;

				// Add minimized points back to RAM cache
				AddOrDeductPointsToIncrement(type, incrementPointsForServer);
				incrementPointsForServer = 0;

				// A status of -1 fails without an exception; any other status is thrown after the
				// points are restored.
				if (result.statusCode != -1)
				{
					// HTTP Status code
					throw new UnityException("LDB /Ranks failed code " + result.statusCode);
				}

			}), /* How many points made since last successful */ incrementPointsForServer);
		}


		/// <summary>
		/// Adds or deducts points to increment to the PERSITED POINTS.
		/// </summary>
		public void AddOrDeductPointsToIncrement(LeaderboardTypes.Types type, int points)
		{
			// Get latest value both in RAM and in disk
			int newPointsToIncrement = GetPointsToIncrement(type) + points;
			// add points to given total
			string key = ("ldb_wins_" + MHSessionID.Get() + "_" + type.ToString() + "_" + GetCurrentVersion(type));
			// Example: stored 2 and points -2 gives 0. Reads clamp negatives to 0, so a result
			// below zero behaves as no pending points.
			MHPlayerPrefs.SetPref(PrefType.INT, key, newPointsToIncrement);
		}

		/// <summary>
		/// Uses the same key format as AddOrDeductPointsToIncrement; a missing key gives 0.
		/// </summary>
		protected int GetPointsToIncrement(LeaderboardTypes.Types type)
		{
			string key = ("ldb_wins_" + MHSessionID.Get() + "_" + type.ToString() + "_" + GetCurrentVersion(type));

			int cachedPointsToIncrement = (int)MHPlayerPrefs.GetPref(PrefType.INT, key, 0);
			return Mathf.Max(0, cachedPointsToIncrement);
		}

		/// <summary>
		/// Each type with pending points triggers a fetch. The first fetch sets
		/// rankRequestInprogress, so later types in the same loop are ignored unless that request
		/// finishes before the loop reaches them.
		/// </summary>
		protected void FetchRanksIfDirty()
		{
			foreach (LeaderboardTypes.Types type in Enum.GetValues(typeof(LeaderboardTypes.Types)))
			{
				if (GetPointsToIncrement(type) != 0)
				{
					FetchRankDataFromServer(type);
				}
			}
		}

		/// <summary>
		/// When ranks are cached, returns 0 for a non-resetable type or when there is no last-week
		/// data; when nothing is cached, returns the version saved after the last successful fetch.
		/// </summary>
		protected int GetLastVersion(LeaderboardTypes.Types type)
		{
			var ranks = GetLatestRank(type);
			if (ranks == null)
			{
				return (int)MHPlayerPrefs.GetPref(PrefType.INT, "ldb_last_week_version_" + type.ToString(), 0);
			}
			else
			{
				if (!ranks.IsResetable())
				{
					Debug.LogWarning("Called GetLastVersion for a non-resetable leaderboard");
					return 0;
				}

				if (!ranks.HasLastVersionData())
				{
					return 0;
				}

				return ranks.GetLastVersionVersion();
			}
		}

		/// <summary>
		/// A cached non-resetable leaderboard gives 0, so its pending-points key always ends in _0.
		/// </summary>
		protected int GetCurrentVersion(LeaderboardTypes.Types type)
		{
			var ranks = GetLatestRank(type);

			if (ranks == null)
			{
				return (int)MHPlayerPrefs.GetPref(PrefType.INT, "ldb_last_known_version_" + type.ToString(), 0);
			}
			else
			{
				if (!ranks.IsResetable())
				{
					return 0;
				}

	

				return ranks.GetCurrentVersion();
			}
		}

		/// <summary>
		/// Only a positive reward is stored, so a zero reward never overwrites one saved earlier
		/// for the same version.
		/// </summary>
		protected void AfterRanksUpdate(LeaderboardTypes.Types type, int last_version, int last_reward = 0)
		{
			// Save reward quantity per last week leaderboard version
			string rewardKeyName = "ldb_reward_q_" + type.ToString() + "_" + last_version;

			if (last_reward > 0)
			{
				MHPlayerPrefs.SetPref(PrefType.INT, rewardKeyName, last_reward);
				Log("LDB", "SAVE reward to device " + last_reward.ToString());
			}
		}

		public int GetLastVersionRewardQuantity(LeaderboardTypes.Types type)
		{
			int lastWeekVersion = GetLastVersion(type);
			string rewardKeyName = "ldb_reward_q_" + type.ToString() + "_" + lastWeekVersion;
			// Gives 0 when no reward was saved for that version.
			return (int)MHPlayerPrefs.GetPref(PrefType.INT, rewardKeyName, 0);
		}

		/// <summary>
		/// Sets the stored reward to 0 rather than removing the key, and only when the key already
		/// exists.
		/// </summary>
		public void ClearLastVersionReward(LeaderboardTypes.Types type)
		{
			int lastWeekVersion = GetLastVersion(type);

			string rewardKeyName = "ldb_reward_q_" + type.ToString() + "_" + lastWeekVersion;

			if (MHPlayerPrefs.HasKey(rewardKeyName))
			{
				MHPlayerPrefs.SetPref(PrefType.INT, rewardKeyName, 0);
			}
		}

		#region WebRequest

		protected string GetLeaderboardApiUrl(int version, string requestName)
		{	
			// Example: version 1 and "Ranks" give the base URL followed by /leaderboard/v1/Ranks.
			return ConfigManager.ConfigUrls.Mhapi_base + "/leaderboard/v" + version + "/" + requestName;
		}

		/// <summary>
		/// Adds "game" to the caller's dictionary. If that key is already present, Dictionary.Add
		/// throws, the exception is logged below, and no request is sent.
		/// </summary>
		protected void UpdateUserData(Dictionary<string, string> paramList, WebRequest.WebRequestCallback callback)
		{

			try
			{
				WebRequest wr = new WebRequest();


				// Debug builds send the game name "editor", so their users are stored under a
				// different game from release builds.
				if (Debug.isDebugBuild)
				{
					paramList.Add("game", "editor");
				}
				else {
					paramList.Add("game", ConfigManager.ConfigMain.Leaderboard_game);
				}


				wr.Execute(GetLeaderboardApiUrl(1, "UserData"), paramList, callback);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		/// <summary>
		/// The outcome is only logged through Logger.Warn; callers get no callback.
		/// </summary>
		public void DeleteUserData()
		{
			WebRequest wr = new WebRequest();
			Dictionary<string, string> paramList = new Dictionary<string, string>();
			if (Debug.isDebugBuild)
			{
				paramList.Add("game", "editor");
			}
			else {
				paramList.Add("game", ConfigManager.ConfigMain.Leaderboard_game);
			}

			wr.Execute(GetLeaderboardApiUrl(1, "DeleteUser"), paramList, 

					   new WebRequest.WebRequestCallback((WebRequest.Result result) =>
			{
				Logger.Warn("LeaderboardManagerUpdate with success");
			}, (WebRequest.Result result) =>
			{
				Logger.Warn("LeaderboardManagerUpdate failed" + result.response + result.statusCode.ToString());
			})
					  );
		}

		/// <summary>
		/// The type name is sent in lower case, and points is the number of pending points being
		/// added on the server.
		/// </summary>
		protected void GetRanks(LeaderboardTypes.Types type, WebRequest.WebRequestCallback callback, int pointsToIncrement = 0)
		{
			
			
			Dictionary<string, string> paramList = new Dictionary<string, string>();
			if (Debug.isDebugBuild)
			{
				paramList.Add("game", "editor");
			}
			else {
				paramList.Add("game", ConfigManager.ConfigMain.Leaderboard_game);
			}
			paramList.Add("type", type.ToString().ToLower());
			paramList.Add("points", pointsToIncrement.ToString());
			WebRequest wr = new WebRequest();
			wr.Execute(GetLeaderboardApiUrl(1, "Ranks"), paramList, callback);
		}

		/// <summary>
		/// For each of five fake users it chains three requests, each started only from the
		/// previous one's success callback: DeleteUser, then UserData with a name and a fixed fbid,
		/// then Ranks with points. All three requests share paramList and pass a client_session
		/// entry as the extra dictionary.
		/// </summary>
		public void MakeFakeUsers()
		{
			Dictionary<string, string> paramList = new Dictionary<string, string>();
			if (Debug.isDebugBuild)
			{
				paramList.Add("game", "editor");
			}
			else {
				paramList.Add("game", ConfigManager.ConfigMain.Leaderboard_game);
			}
			paramList.Add("type", LeaderboardTypes.Types.GLOBAL_WEEKLY.ToString().ToLower());

			// fakeWins is 5 - i, so the users get 5, 4, 3, 2 and 1 points; session ids and names
			// include the machine's user name.
			for (int i = 0; i < 5; ++i)
			{
				int fakeWins = 5 - i;

				string fakeSessionID = "session_fake_" + i +
						"_" + Environment.UserName;

				string fakeName = "user_fake_" + i +
						"_" + Environment.UserName;

				WebRequest request = new WebRequest();
				request.Execute(GetLeaderboardApiUrl(1, "DeleteUser"), paramList,
				

					new WebRequest.WebRequestCallback((WebRequest.Result result) =>
				{
					paramList["name"] = fakeName;
					paramList["fbid"] = "100000000000001";

					request = new WebRequest();
					request.Execute(GetLeaderboardApiUrl(1, "UserData"), paramList, 

						new WebRequest.WebRequestCallback((WebRequest.Result result2) =>
					{
						paramList["points"] = fakeWins.ToString();

						request = new WebRequest();
						request.Execute(GetLeaderboardApiUrl(1, "Ranks"), paramList,
							new WebRequest.WebRequestCallback((WebRequest.Result result3) =>
						{
							Logger.Warn("LeaderboardMakeFakeUsers RanksUpdate with success");
						}, (WebRequest.Result result3) =>
						{
							Logger.Warn("LeaderboardMakeFakeUsers RanksUpdate failed" + result3.response + result3.statusCode.ToString());
						}), new Dictionary <string, string> () 
						{ 
							{"client_session", fakeSessionID}
						});
					}, (WebRequest.Result result2) =>
					{
						Logger.Warn("LeaderboardMakeFakeUsers UserDataUpdate failed" + result2.response + result2.statusCode.ToString());
					}), new Dictionary<string, string>() 
					{ 
						{"client_session", fakeSessionID}
					});
				}, (WebRequest.Result result) =>
				{
					Logger.Warn("LeaderboardMakeFakeUsers DeleteUserUpdate failed" + result.response + result.statusCode.ToString());
				}), new Dictionary<string, string>() 
					{ 
						{"client_session", fakeSessionID}
					});
			}


		}
		#endregion

	}


}
