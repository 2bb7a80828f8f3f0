using Jalbelio.Leaderboard;
using Jalbelio.Events;
using UnityEngine;
using UnityEngine.UI;
using Jalbelio.Timers;
using Jalbelio.Base;

[DisallowMultipleComponent]
public class LeaderboardTimerView : MHBehaviour
{
	// the actual functional component of the timer element, calculates the days hours mins and secs
	SmarterCountdown countdown = null;

	// there are a few text-based handles for the timers here
	Text text;

	/// <summary>
	/// Set only through the provider callback; InitCountdown runs only after it arrives.
	/// </summary>
	LeaderboardManager ldb;

	void Start()
	{
		// Listener registration waits for Start so the text field is found before a synchronous
		// provider answer can reach InitCountdown.
		base.Start();
		text = transform.FindChild("DaysHoursMinsSecs").gameObject.GetComponent<Text>();
		EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<LeaderboardManager>>(this, AtLeaderboardManager);
	}

	// request was answered
	void AtLeaderboardManager(StickyChannel.ProviderRequestAsync<LeaderboardManager> ev)
	{
		ldb = ev.instance;

		InitCountdown();
	}

	void InitCountdown()
	{
		// Without weekly ranks there is no reset time to count to, so the timer hides itself.
		if (!ldb.HasRanksFor(LeaderboardTypes.Types.GLOBAL_WEEKLY))
		{
			gameObject.SetActive(false);
			return;
		}
		countdown = new SmarterCountdown("LeaderboardTimerView");
		// ensure that the seconds are not zero, if the sconds are zero it means that the
		// leaderboard times in the ldb didn't refresh yet... 
		// fetch the countdown from the latest leaderboard HTTP response
		countdown.countToSeconds = ldb.GetLatestRank(LeaderboardTypes.Types.GLOBAL_WEEKLY).GetSecondsUntilReset();
		// to hide if zero !!!
		countdown.periodsDisplayCount = 2;
		// A value of 3 s or less is treated as not yet refreshed, so the timer hides rather than
		// showing a near-zero count.
		if (countdown.countToSeconds <= 3)
		{
			Debug.LogError("LeaderboardTimerView received 0 GetSecondsUntilReset");
			gameObject.SetActive(false);
			return;
		}

		// we receive the notification of our status changed
		countdown.StatusChanged.AddListener((Jalbelio.Timers.SmarterCountdown.Status newStatus) => {
			/* not applicable in leaderboard context */
		});

		// this is how we keep track of the text
		countdown.StepChanged.AddListener((SmarterCountdown instance) => {
			// The text is rewritten on each countdown step.
			text.text = instance.GetCurrentStepAsText(true);
		});

		// and finally spin things up
		countdown.StartCount();
	}
	void OnDestroy()
	{
		ldb = null;
		countdown = null;

		// Removing listeners stops a late provider answer from restarting the countdown on a
		// destroyed object.
		EventBus.Instance.RemoveAllListeners(this);
	}
}
