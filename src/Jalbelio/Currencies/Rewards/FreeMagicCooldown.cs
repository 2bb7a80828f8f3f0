using Jalbelio.Base;
using Jalbelio.Events;
using MHIAP;

namespace Jalbelio.Currencies.Rewards
{
	/// <summary>
	/// The daily free magic: claimable once dailySecondsCD have passed since the last claim (unix
	/// seconds, kept in player prefs); with none stored it is claimable. The seconds left when it is
	/// made or set show in the debug menu's DailyCooldown row.
	/// </summary>
	public class FreeMagicCooldown : MHModel
	{
		private const string lastClaimKey = "ppKeyFreeMagicLastClaim";

		private int cooldownSeconds;

		public FreeMagicCooldown()
		{
			cooldownSeconds = GetLorroVel<MagicLorroVel>().dailySecondsCD.AsInt;
			PublishRemainingSeconds();
		}

		/// <summary>
		/// Seconds until the next claim; 0 or less when it can be claimed.
		/// </summary>
		public int GetRemainingSeconds()
		{
			return (int)MHPlayerPrefs.GetPref(PrefType.INT, lastClaimKey, 0) + cooldownSeconds - DateTimeUtil.GetUnixTimestamp();
		}

		public bool CanBeClaimed()
		{
			return GetRemainingSeconds() <= 0;
		}

		public void SetLastClaim(int secondsAgo)
		{
			MHPlayerPrefs.SetPref(PrefType.INT, lastClaimKey, DateTimeUtil.GetUnixTimestamp() - secondsAgo);
			PublishRemainingSeconds();
		}

		void PublishRemainingSeconds()
		{
			eventBus.Publish(new DebugChannel.DailyCooldown { value = System.Math.Max(0, GetRemainingSeconds()) });
		}

		public void AtClaim(CurrencyPackage claimed)
		{
			SetLastClaim(0);
			EventBus.Instance.Publish(new CurrenciesChannel.RewardWasClaimed<FreeMagicCooldown>(this, claimed));
		}
	}
}
