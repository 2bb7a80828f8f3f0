/*
 * Runs an on-screen countdown for the end of a game and reports its milestones on endManagerBus,
 * which must be assigned before the timer runs. StartTimer shows the object, fixes the total,
 * records a start timestamp and polls every half second. The total is 180 seconds unless the timer
 * continues after a narrow loss, in which case SetMinutesToCount or AddMinutesToCounter set it.
 * Each poll derives the remaining time from the timestamp difference, publishes a one-off
 * 20-second event, and at zero hides the object and publishes the elapsed event. BeforeStopGame on
 * the global bus stops polling and removes this object's listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalbelio.Base;
using Jalbelio.Events;

namespace AlraVex
{
	public class EndGameTimerManager : MHBehaviour
	{
		private const float END_GAME_TIMER_DURATION = 180f;
		private const float NARROW_LOSS_TIMER_DURATION = 20f;
		private const float END_GAME_SOON_DURATION = 20f;
		[SerializeField] private Text endGameTimerText;

		[SerializeField] private Text timeUnitText;

		private float endGameRemainingTimer;
		private float totalTime;
		private int timeWhenStarted;
		private float elapsedSeconds;
		private float minutes;
		private float seconds;
		private bool eventSentForTwentySeconds;
		public IEventBus endManagerBus;

		private void Start()
		{
			EventBus.Instance.AddListener<GameChannel.BeforeStopGame> (this, AtBeforeStopGame);
		}

		public void SetMinutesToCount(int minutes)
		{
			// Minutes become seconds, so 2 gives 120; StartTimer keeps this total only when it is
			// called with isFromNarrowLoss.
			totalTime = minutes * 60;
		}

		public void AddMinutesToCounter(int minutes, bool isFromNarrowLoss = false)
		{
			totalTime = totalTime + minutes * 60;
			// Marking the 20-second event as already sent stops it from firing again during the
			// added time.
			if(isFromNarrowLoss) eventSentForTwentySeconds = true;
		}

		public void StartTimer(bool isFromNarrowLoss = false)
		{
			gameObject.SetActive(true);

			if (!isFromNarrowLoss) 	totalTime = END_GAME_TIMER_DURATION;

			endGameRemainingTimer = totalTime;
			eventSentForTwentySeconds = isFromNarrowLoss;
			timeWhenStarted = DateTimeUtil.GetUnixTimestamp ();
			UpdateEndGameTimerText();
			// The repeating call is looked up by name, so this string must match the method below.
			InvokeRepeating("UpdateEndGameTimer", 0.5f, 0.5f);
		}

		private void AtEndGameTimerElapsed()
		{
			// Unity reports a destroyed component as null, so the Unity calls are skipped in that
			// case, while the event below is still published.
			if( this != null )
			{
				CancelInvoke("UpdateEndGameTimer");
				totalTime = 0;
				gameObject.SetActive(false);
			}
			endGameRemainingTimer = 0;
			endManagerBus.Publish(new BoardChannel.ElapsedEndGameTimer());
		}

		private void UpdateEndGameTimer()
		{
			// Example: a total of 180 with 45 seconds since start leaves 135, which shows as 2:15.
			endGameRemainingTimer = Mathf.Floor ((totalTime) - (DateTimeUtil.GetUnixTimestamp() - timeWhenStarted));
			// A negative difference, such as a clock set back, would push the remaining time above
			// the total; the start is then reset so counting resumes from the full total.
			if (endGameRemainingTimer > totalTime) 
			{
				timeWhenStarted = DateTimeUtil.GetUnixTimestamp ();
				endGameRemainingTimer = totalTime;
			}

			elapsedSeconds = DateTimeUtil.GetUnixTimestamp () - timeWhenStarted;
			// The 20-second check comes first, so on that poll neither the zero check nor the text
			// update runs.
			if (elapsedSeconds >= NARROW_LOSS_TIMER_DURATION && !eventSentForTwentySeconds) 
			{
				eventSentForTwentySeconds = true;
				endManagerBus.Publish (new BoardChannel.Elapsed20SecondsTimer ());
			}
			else if (endGameRemainingTimer <= 0)
			{
				AtEndGameTimerElapsed();
			}
			else
			{
				UpdateEndGameTimerText();
			}
		}
		
		private void UpdateEndGameTimerText()
		{
			minutes = Mathf.Floor(endGameRemainingTimer / 60);
			// A 5-second remainder shows as 0:05 with the seconds label, because minutes is then
			// 0.
			seconds = Mathf.Floor(endGameRemainingTimer % 60);
			endGameTimerText.text = minutes + ":" + seconds.ToString ("00");

			if (minutes > 0)
			{
				timeUnitText.text = Language.Get ("END_GAME_TIMER_MINUTES");
			} 
			else
			{
				timeUnitText.text = Language.Get ("END_GAME_TIMER_SECONDS");
			}
		}

		public void AtBeforeStopGame(GameChannel.BeforeStopGame e)
		{
			// Errors are logged here rather than thrown, so an exception does not leave this
			// handler.
			try
			{
				FinishTimer();
			}
			catch(Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		private void FinishTimer()
		{
			if( this != null )
			{
				CancelInvoke("UpdateEndGameTimer");
				totalTime = 0;
				gameObject.SetActive(false);
			}
			EventBus.Instance.RemoveAllListeners(this);
		}
	}
}
