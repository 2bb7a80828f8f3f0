/*
 * Turns a leaderboard Ranks response into a list of rows and a window of up to three rows around
 * the user, with values for a rank-up animation. Parsing drops rows missing a required field and
 * numbers the kept rows in order, so each row's orderInServerData is its index in serverRanks. The
 * window is cut from serverRanks by alternating below and above the user, then laid out from 0.
 * When the user moved up, the user starts at the bottom and the rows below slide up one place. For
 * resetable types, the version, reset countdown and last-week results are also read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AlraVex;
using SimpleJSON;
using Jalbelio.Leaderboard;
using Jalbelio.Base;

namespace Jalbelio.Leaderboard
{
	public class LeaderboardRanksServerData : MHModel
	{
		public LeaderboardTypes.Types leaderboardType { get; private set; }

		/// <summary>
		/// Every row kept from the response, in server order.
		/// </summary>
		public List<LeaderboardRanksRow> serverRanks {get; private set;}
		/// <summary>
		/// Modal holds descending indexing in modal - index 2 is below 1 etc. Index 1 has user in it
		/// </summary>
		public List <LeaderboardRanksRow> modalRanks3 {get; private set;}

		/// <summary> Locally fetch second timestamp of getting ranks </summary>
		int secondsTimeWhenFecthed;
		/// <summary> Seconds for this week's last versions reset, negative indicates it's already over </summary>
		int version_payload_seconds;
		/// <summary> Payload version number, which is incremented when earch week's leadeerboard is ready </summary>
		int version_payload_version;

		int last_version_rank;
		int last_version_points;
		int last_version_magic_reward;
		int last_version_version;

		public LeaderboardRanksServerData(LeaderboardTypes.Types type, JSONNode serverResponse)
		{
			this.leaderboardType = type;
			this.serverRanks = ParseJson(serverResponse);
			this.modalRanks3 = ProcessRanksForAnimations(3);
			this.secondsTimeWhenFecthed = (int)Time.realtimeSinceStartup;
			GetPayloadsFromJson(serverResponse);
		}

		/// <summary>
		/// Builds from rows given directly; last-week fields stay 0, so HasLastVersionData is
		/// false.
		/// </summary>
		public LeaderboardRanksServerData(LeaderboardTypes.Types type, List<LeaderboardRanksRow> serverRanks, int resetSeconds = 0, int version = 0)
		{
			this.leaderboardType = type;
			this.serverRanks = serverRanks;
			this.modalRanks3 = ProcessRanksForAnimations(3);
			this.secondsTimeWhenFecthed = (int)Time.realtimeSinceStartup;
			this.version_payload_seconds = resetSeconds;
			this.version_payload_version = version;
		}

		List <LeaderboardRanksRow> ParseJson (JSONNode serverResponse)
		{
			var out_ranks = new List <LeaderboardRanksRow> ();

			// Throws when data.players does not give an array.
			var ranks = serverResponse ["data"] ["players"].AsArray;

			if (ranks == null)
			{
				throw new UnityException("LDB JSON for request is malformed." + serverResponse.ToString());
			}

			int orderInServerData = 0;

			// A row lacking any of these six fields is logged and skipped; oldRank is not
			// required.
			var FIELDS = new List <string> {"fbid", "name", "rank", "points", "isMe", "country"};
			foreach (JSONNode n in ranks) {
				var failed = false;
				foreach (var t in FIELDS) {
					if (n[t] == null) {
						Logger.Error ("LDB Cannot find field " + t + " in " + n.ToString());
						failed = true;
					}
				}

				if (failed) {
					continue;
				}

				out_ranks.Add(new LeaderboardRanksRow(
					n["fbid"],
					n["rank"].AsInt,
					n["oldRank"].AsInt,
					n["points"].AsInt,
					n["country"].AsInt,
					n["name"],
					n["isMe"].AsBool,
					orderInServerData
				));

				orderInServerData++;
			}

			return out_ranks;
		}

		/// <summary>
		/// Only resetable types read the version payload. A negative reset_at throws, so such a
		/// response never produces an object.
		/// </summary>
		void GetPayloadsFromJson (JSONNode serverResponse)
		{
			if (IsResetable())
			{
				this.version_payload_seconds = serverResponse ["data"] ["version_payload"] ["reset_at"].AsInt;
				this.version_payload_version = serverResponse ["data"] ["version_payload"] ["version"].AsInt;

				if (serverResponse ["data"] ["version_payload"] ["reset_at"] == null) {
					Logger.Error("LDB cannot find data in json version_payload.reset_at");
				}
				if (serverResponse ["data"] ["version_payload"] ["version"] == null) {
					Logger.Error("LDB cannot find data in json version_payload.version");
				}

				if (version_payload_seconds < 0)
				{
					throw new UnityException("Leaderboard sent old data, did not reset properly?" + this.leaderboardType + " " + ConfigManager.ConfigMain.Leaderboard_game + " " + ConfigManager.ConfigMain.App_name);
				}

				this.last_version_rank = serverResponse ["data"] ["last_version"] ["rank"].AsInt;
				this.last_version_points = serverResponse ["data"] ["last_version"] ["points"].AsInt;
				this.last_version_magic_reward = serverResponse ["data"] ["last_version"] ["reward"].AsInt;
				this.last_version_version = serverResponse ["data"] ["last_version"] ["version"].AsInt;
			}
		}

		/// <summary>
		/// By default needs at least two parsed rows.
		/// </summary>
		public bool HasRanks(int atLeast = 2)
		{
			return serverRanks.Count >= atLeast;
		}

		public bool UserIsInLeaderboard()
		{
			return GetUserRow(modalRanks3) != null;
		}

		public bool UserIsInLeaderboardAndHasRankUpAnimation()
		{
			var user = GetUserRow(modalRanks3);

			if (user == null) {
				return false;
			}

			return user.orderInModalBeforeAnim != user.orderInModalAfterAnim;
		}

		/// <summary>
		/// Returns null when no row is the user, and throws when more than one is.
		/// </summary>
		public LeaderboardRanksRow GetUserRow(List<LeaderboardRanksRow> ranks)
		{
			LeaderboardRanksRow user = null;
			foreach (var row in ranks)
			{
				if (row.isUser)
				{
					if (user == null)
					{
						user = row;
					} 
					else
					{
						throw new UnityException("Duplicate isMe entry found in server data leaderboard");
					}
				}
			}

			return user;
		}
			
		public LeaderboardRanksRow GetRowByOrderBeforeAnim(int orderBeforeAnim, List<LeaderboardRanksRow> ranks)
		{
			foreach (var row in ranks)
			{
				if (row.orderInModalBeforeAnim == orderBeforeAnim)
				{
					return row;
				}
			}

			return null;
		}


		/// <summary>
		/// Scans rows, copies them, and returns maxRanksTokeep
		/// </summary>
		/// <param name="maxRanksTokeep">Max Ranks tokeep.</param>
		List <LeaderboardRanksRow> ProcessRanksForAnimations(int maxRanksTokeep)
		{
			// Example with 3 and the user at index k: offsets run 1, -1, 2, -2, and so on. For a
			// user in the middle the window is k-1, k, k+1. For the top user it is k, k+1, k+2,
			// because k-1 is out of range and skipped. For the last user it is k-2, k-1, k.
			if (maxRanksTokeep < 1)
			{
				throw new UnityException("Bad developer detected");
			}

			var animBelowUser = new List <LeaderboardRanksRow>();
			var animBelowUserOld = new List <LeaderboardRanksRow>();
			var out_ranks = new List <LeaderboardRanksRow>();

			var user = GetUserRow(serverRanks);

			if (user == null)
			{
				return out_ranks;
			}

			// Rows are cloned, so changing animation values never alters serverRanks.
			user = (LeaderboardRanksRow) user.Clone ();

			out_ranks.Add(user);

			if (maxRanksTokeep == 1)
			{
				return out_ranks;
			}

			int offset = 1;
			int orderedRankCount = 1;

			LeaderboardRanksRow row;
			int serverIndex;

			// The second condition stops the loop when the list has fewer rows than the window
			// wants.
			while(out_ranks.Count < maxRanksTokeep && orderedRankCount < serverRanks.Count)
			{
				serverIndex = user.orderInServerData + offset;
				if (serverIndex >= 0 && serverIndex < serverRanks.Count)
				{
					row = (LeaderboardRanksRow) serverRanks[serverIndex].Clone ();
					orderedRankCount++;
					if (offset < 0)
					{
						animBelowUserOld.Insert(0, row);
						out_ranks.Insert(0, row);
					}
					else
					{
						animBelowUser.Add(row);
						out_ranks.Add(row);
					}
				}


				// Flips between below and above: 1 becomes -1, -1 becomes 2, 2 becomes -2.
				if (offset < 0) {
					offset = Mathf.Abs(offset) + 1;
				} else {
					offset = offset * -1;
				}
			}

			for (var i = 0; i < out_ranks.Count; i++)
			{
				out_ranks[i].orderInModalBeforeAnim = out_ranks[i].orderInModalAfterAnim = i;
			}

			// Example: for window A(0), U(1), B(2) with U moved up, U starts at 2 with B's rank
			// and points, and B starts at 1 with U's rank and points.
			if (user.IncreasedInRank() && animBelowUser.Count > 0)
			{
				HelperSwitchAnimationRowsBefore(user, out_ranks[out_ranks.Count - 1]);

				for (var i = 0; i < animBelowUser.Count; i++)
				{
					HelperSwitchAnimationRowsBefore(animBelowUser[i], out_ranks[user.orderInModalAfterAnim + i]);
				}
			} else
			{
				Logger.Info ("Skipping animations");
			}

			return out_ranks;
		}

		/// <summary>
		/// Copies only B's after-animation values into A's before-animation values; B itself is not
		/// changed.
		/// </summary>
		void HelperSwitchAnimationRowsBefore(LeaderboardRanksRow rowA, LeaderboardRanksRow rowB)
		{
			rowA.orderInModalBeforeAnim = rowB.orderInModalAfterAnim;
			rowA.visiblePointsBeforeAnim = rowB.visiblePointsAfterAnim;
			rowA.visibleRankBeforeAnim = rowB.visibleRankAfterAnim;
		}

		public int GetCurrentVersion() {
			return version_payload_version;
		}

		public bool IsResetable () {
			return LeaderboardTypes.isResetable(leaderboardType);
		}

		public int GetSecondsUntilReset ()
		{
			// Versioning data is included in payload only when the leaderboard is resetable
			if (IsResetable())
			{
				// The countdown is taken from the server value minus the seconds passed since the
				// fetch, and is never below 0. Example: 3600 from the server and 600 seconds later
				// gives 3000.
				return Mathf.Max(0, (int)(version_payload_seconds - (Time.realtimeSinceStartup - secondsTimeWhenFecthed)));
			}

			return 0;
		}

		public bool IsFromLastVersion () {
			return GetSecondsUntilReset() > 0;
		}

		public int GetLastVersionRank() {
			return this.last_version_rank;
		}

		public int GetLastVersionPoints() {
			return this.last_version_points;
		}

		public bool HasLastVersionData() {
			// Both the last-week rank and points must be positive, so last-week data with 0 points
			// counts as none.
			return last_version_rank > 0 && last_version_points > 0;
		}

		public int GetLastVersionVersion() {
			return this.last_version_version;
		}

		public int GetLastVersionReward() {
			return this.last_version_magic_reward;
		}

		/// <summary>
		/// Null when the user is not in the window.
		/// </summary>
		public int? GetCurrentVersionRank(){
			var user = GetUserRow (modalRanks3);
			return user != null ? new int?(user.rank): null;
		}

		public int? GetCurrentVersionPoints(){
			var user = GetUserRow (modalRanks3);
			return user != null ? new int?(user.points): null;
		}
	}
}
