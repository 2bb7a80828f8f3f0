using Jalbelio.Currencies;
using Jalbelio.Events;
using Jalbelio.Leaderboard;
using UnityEngine;
using UnityEngine.UI;

namespace Jalbelio.Navigation
{
	/// <summary>
	/// Last week's magic reward, while one is left to claim (or when opened with true), with last
	/// week's rank when the ranks hold it. Closing the modal, by its claim button or otherwise,
	/// grants the reward once.
	/// </summary>
	public class LeaderboardRewardNode : Node
	{
		const LeaderboardTypes.Types type = LeaderboardTypes.Types.GLOBAL_WEEKLY;
		LeaderboardManager ldb;

		public LeaderboardRewardNode()
		{
			EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<LeaderboardManager>>(this, e => ldb = e.instance);
		}

		public override bool IsValid(object args)
		{
			return ldb != null && (true.Equals(args) || ldb.GetLastVersionRewardQuantity(type) > 0);
		}

		public override void Attach(MHScreen screen, object args)
		{
			AttachModalWithCallback(GetResourceSlug("LeaderboardReward"), screen);
		}

		protected override void CustomModalSetup(GameObject go)
		{
			LeaderboardRanksServerData ranks = ldb.GetLatestRank(type);
			go.transform.Find("Rank").GetComponent<Text>().text = ranks != null && ranks.HasLastVersionData() ? ranks.GetLastVersionRank().ToString() : "";
			go.transform.Find("Reward").GetComponent<Text>().text = ldb.GetLastVersionRewardQuantity(type).ToString();
			go.transform.Find("ClaimButton").GetComponent<Button>().onClick.AddListener(() => modalView.Finish());
		}

		public override void Deattach(MHScreen screen, object args)
		{
			int reward = ldb.GetLastVersionRewardQuantity(type);
			ldb.ClearLastVersionReward(type);
			if (reward > 0)
			{
				eventBus.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>(reward, CurrencyUpdateSource.Reward));
			}
		}

		public override string GetFeatureSlug()
		{
			return "LeaderboardModal";
		}
	}
}
