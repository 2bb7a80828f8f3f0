using System;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.Timers;
using MHIAP;

namespace Jalbelio.Currencies.Rewards
{
	/// <summary>
	/// Free coins that build up with time: one share for each interval passed since the last claim,
	/// up to a maximum of intervals; a claim takes them all and starts again. The last claim (unix
	/// seconds) is kept in player prefs; with none stored, every interval is there to claim.
	/// </summary>
	public class FreeCoinsCooldown : MHModel
	{
		private const string lastClaimKey = "ppKeyFreeCoinsLastClaim";

		/// <summary>
		/// The quantity the last claim took.
		/// </summary>
		public int quantityLastClaimed;

		private int intervalSeconds;
		private int coinsPerInterval;
		private int maxIntervals;
		private SmarterCountdown timer;

		public FreeCoinsCooldown()
		{
			CoinsLorroVel config = GetLorroVel<CoinsLorroVel>();
			intervalSeconds = config.freeIntervalMinutes.AsInt * 60;
			coinsPerInterval = config.freeIntervalQuantity.AsInt;
			maxIntervals = config.freeIntervalMaxIntervals.AsInt;
		}

		public int GetAvailableIntervals()
		{
			return Math.Min(maxIntervals, GetElapsed() / intervalSeconds);
		}

		private int GetElapsed()
		{
			return Math.Max(0, DateTimeUtil.GetUnixTimestamp() - (int)MHPlayerPrefs.GetPref(PrefType.INT, lastClaimKey, 0));
		}

		/// <summary>
		/// Counts down to the end of the running interval; restarted by every new last claim.
		/// </summary>
		public SmarterCountdown GetTimer()
		{
			if (timer == null)
			{
				timer = new SmarterCountdown("FreeCoins");
				RestartTimer(GetElapsed());
			}
			return timer;
		}

		private void RestartTimer(int elapsed)
		{
			timer.PauseCount();
			timer.countToSeconds = intervalSeconds - elapsed % intervalSeconds;
			timer.StartCount();
		}

		/// <summary>
		/// What a claim would give now; 0 while the first interval since the last claim runs.
		/// </summary>
		public int GetQuantity()
		{
			return GetAvailableIntervals() * coinsPerInterval;
		}

		public int GetCoinsPerInterval()
		{
			return coinsPerInterval;
		}

		public void SetLastClaim(int secondsAgo)
		{
			MHPlayerPrefs.SetPref(PrefType.INT, lastClaimKey, DateTimeUtil.GetUnixTimestamp() - secondsAgo);
			if (timer != null)
			{
				RestartTimer(secondsAgo);
			}
		}

		public void AtClaim(CurrencyPackage claimed)
		{
			quantityLastClaimed = GetQuantity();
			SetLastClaim(0);
			EventBus.Instance.Publish(new CurrenciesChannel.RewardWasClaimed<FreeCoinsCooldown>(this, claimed));
		}
	}
}
