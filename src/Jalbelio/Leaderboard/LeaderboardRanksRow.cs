/*
 * One leaderboard entry as parsed from the server, with read-only server fields and public
 * animation fields. The animation fields all start equal to the server rank, points and order, and
 * LeaderboardRanksServerData later rewrites the before-animation values to describe where the row
 * starts. The row also lazily builds one display player from the entry's name, country and fbid.
 */
using UnityEngine;
using System;
using AlraVex;
using SimpleJSON;
using Jalbelio.Leaderboard;
using Jalbelio.Base;

namespace Jalbelio.Leaderboard
{
	public class LeaderboardRanksRow : MHModel, ICloneable
	{
		public int rank { get; private set; }
		/// <summary>
		/// A value of 0 or below is treated as no previous rank by HasOldRank.
		/// </summary>
		public int oldRank;
		public int orderInServerData { get; private set; }
		public int points { get; private set; }
		public int countryId { get; private set; }
		public string fbid { get; private set; }
		public string name { get; private set; }
		public bool isUser { get; private set; }

		/// <summary>
		/// Each of rank, order and points is copied into both its before-animation and
		/// after-animation fields, so a row that is never processed does not move.
		/// </summary>
		public LeaderboardRanksRow(string fbid, int rank, int oldRank, int points, int countryId, string name, bool isUser, int orderInServerData)
		{
			this.fbid = fbid;
			this.name = name;
			this.isUser = isUser;
			this.countryId = countryId;
			this.oldRank = oldRank;

			this.rank = rank;
			this.visibleRankBeforeAnim = rank;
			this.visibleRankAfterAnim = rank;

			this.orderInServerData = orderInServerData;
			this.orderInModalBeforeAnim = orderInServerData;
			this.orderInModalAfterAnim = orderInServerData;

			this.points = points;
			this.visiblePointsBeforeAnim = points;
			this.visiblePointsAfterAnim = points;
		}

		public bool HasOldRank() {
			return oldRank > 0;
		}

		public bool IncreasedInRank() {
			// A lower number is a better rank. Example: oldRank 7 and rank 4 returns true; oldRank
			// 0 returns false whatever the rank.
			return HasOldRank() && oldRank > rank;
		}

		AlraVex.Player dummyPlayer;

		public AlraVex.Player GetDummyPlayer()
		{
			// Built only on first call and then reused. The name gets an "_ldb" suffix, and the
			// photo path comes from the fbid.
			if (dummyPlayer == null)
			{
				dummyPlayer = new AlraVex.Player(name + "_ldb");
				dummyPlayer.SetCountry(countryId);
				dummyPlayer.SetFacebookId(fbid);
				dummyPlayer.isLdbPlayer = true;
				dummyPlayer.SetPhotoPath(Jalbelio.FacebookManager.BuildAvatarFacebookUrl(fbid));
			}

			return dummyPlayer;
		}

		/// <summary>
		/// Positions in the displayed window, counted from 0 at the top, and assigned by
		/// ProcessRanksForAnimations.
		/// </summary>
		public int orderInModalBeforeAnim;
		public int orderInModalAfterAnim;

		public int visibleRankBeforeAnim, visibleRankAfterAnim;
		public int visiblePointsBeforeAnim, visiblePointsAfterAnim;

		public override string ToString()
		{
			return String.Format(
				"[LeaderboardRanksRow: rank={0}, oldRank={1}, orderInServerData={2}, points={3}, countryId={4}, fbid={5}, name={6}, isUser={7}]",
				rank, oldRank, orderInServerData, points, countryId, fbid, name, isUser);
		}


		/// <summary>
		/// Builds a new row from the constructor fields only, so the copy's animation fields are
		/// reset to server values and its display player is not shared.
		/// </summary>
		public object Clone()
		{
			return new LeaderboardRanksRow(this.fbid, this.rank, this.oldRank, this.points, this.countryId, this.name, this.isUser, this.orderInServerData);
		}
	}
}
