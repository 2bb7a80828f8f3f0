using Jalbelio.Base;
using Jalbelio.Events;
using MHIAP;

namespace Jalbelio.Currencies.Rewards
{
	/// <summary>
	/// The daily free magic: claimable once dailySecondsCD have passed since the last claim (unix
	/// seconds, kept in player prefs); with none stored it is claimable.
	/// </summary>
	public class FreeMagicCooldown : MHModel
	{
		private const string lastClaimKey = "ppKeyFreeMagicLastClaim";

		private int cooldownSeconds;

		public FreeMagicCooldown()
		{
			cooldownSeconds = GetLorroVel<MagicLorroVel>().dailySecondsCD.AsInt;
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
		}

		public void AtClaim(CurrencyPackage claimed)
		{
			SetLastClaim(0);
			EventBus.Instance.Publish(new CurrenciesChannel.RewardWasClaimed<FreeMagicCooldown>(this, claimed));
		}
	}
}
