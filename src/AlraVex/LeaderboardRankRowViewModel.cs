using Jalbelio.Base;
using Jalbelio.Leaderboard;
using UnityEngine;
using UnityEngine.UI;

namespace AlraVex
{
	/// <summary>
	/// One row slot of the ranks view: shows its row's rank, name and points as they are before the
	/// rank-up animation, then as they are after it; the user's own row shows its "me" mark.
	/// </summary>
	public class LeaderboardRankRowViewModel : MHBehaviour
	{
		/// <summary>
		/// The slot's place in the window once the animation is over (0 is the top).
		/// </summary>
		public int orderInModalAfterAnim;
		public Text rankNumber;
		public Text playerName;
		public Text pointsNumber;
		public GameObject me;

		LeaderboardRanksRow row;

		public void AttachModel(LeaderboardRanksRow row)
		{
			this.row = row;
			playerName.text = row.name;
			me.SetActive(row.isUser);
			Show(row.visibleRankBeforeAnim, row.visiblePointsBeforeAnim);
		}

		public void UpdateWithDataAfterAnim()
		{
			Show(row.visibleRankAfterAnim, row.visiblePointsAfterAnim);
		}

		public void SetVisibility(bool visible)
		{
			gameObject.SetActive(visible);
		}

		void Show(int rank, int points)
		{
			rankNumber.text = rank.ToString();
			pointsNumber.text = points.ToString();
		}
	}
}
