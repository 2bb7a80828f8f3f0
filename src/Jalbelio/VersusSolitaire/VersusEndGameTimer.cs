/*
 * Shows one player's end-game countdown. AttachToBoard takes the end manager's bus and the player,
 * subscribes and hides the object. The first StartEndGameTimer hands over the timer, whose status
 * and step events then drive the text and the show animation. When the timer finishes, an
 * ElapsedEndGameTimer is published for that player. Pause and resume follow the game channel, and
 * the last-seconds animation follows gameIsRunning and the remaining time. DetachListeners unhooks
 * everything and is used by stop and by pool release.
 */
using Jalbelio.Events;
using Jalbelio.Base;
using Jalbelio.Modals;
using Jalbelio.Navigation;
using UnityEngine;
using UnityEngine.UI;
using Jalbelio.Timers;
using AlraVex;
using System.Collections.Generic;

namespace Jalbelio.VersusSolitaire
{
	public class VersusEndGameTimer : MHBehaviour, IPoolRelease
	{
		public Text endGameTimerText;
		public int animationLastSeconds = 15;
		public bool gameIsRunning = true;
		private Player player;
		private IEventBus endManagerBus;
		private SmarterTimer countdown;
		public string animationLastSecondsID = string.Empty;
		private bool animationLastSecondsIsRunning;
	
		public void AttachToBoard(IEventBus endManagerBus, Player player)
		{
			this.player = player;
			this.endManagerBus = endManagerBus;
			AttachListeners();
			gameObject.SetActive(false);
		}

		private void AttachListeners()
		{
			EventBus.Instance.AddListener<GameChannel.PauseGame>(this, AtPauseGame);
			EventBus.Instance.AddListener<GameChannel.ResumeGame>(this, AtResumeGame);
			EventBus.Instance.AddListener<GameChannel.BeforeStopGame>(this, AtBeforeStopGame);
			endManagerBus.AddListener<BoardChannel.StartEndGameTimer>(this, AtStartEndGameTimer);
		}

		public void AtStartEndGameTimer(BoardChannel.StartEndGameTimer ev)
		{
			// Keeps only the first timer; later StartEndGameTimer events are ignored until
			// DetachListeners clears countdown.
			if (countdown != null)
			{
				return;
			}
			
			countdown = ev.timer;
			countdown.StatusChanged.AddListener(AtCounterNewState);
			countdown.StepChanged.AddListener(AtUpdateEndGameTimer);
		}

		private void StopTimer()
		{
			// Pauses the countdown only when it is currently started.
			if (countdown != null && countdown.CurrentStatus == SmarterCountdown.Status.Started)
			{
				countdown.PauseCount();
			}
		}

		private void AtCounterNewState(SmarterCountdown.Status newStatus)
		{
			if (countdown == null)
				return;
			AtUpdateEndGameTimer(countdown);
			Log("AtCounterNewState " + countdown.ToString());

			// The object stays hidden from AttachToBoard until the countdown reports Started.
			if (newStatus == SmarterCountdown.Status.Started)
			{
				AnimationHelper.StartAllAnimationsInChildren(this.gameObject, "timer_show_animation");
				gameObject.SetActive(true);
			}

			if (newStatus == SmarterCountdown.Status.Finished)
			{
				endManagerBus.Publish(new BoardChannel.ElapsedEndGameTimer(player));
			}
		}
		
		private void AtUpdateEndGameTimer(SmarterCountdown updated)
		{
			UpdateLastSecondsAnimation();
			endGameTimerText.text = countdown.GetCurrentStepAsClock("M:S");
		}
		
		private void UpdateLastSecondsAnimation()
		{
			// Runs while the game is running and the countdown is within its last
			// animationLastSeconds.
			bool shouldRunLastSecondsAnimation =
				gameIsRunning && countdown != null &&
				countdown.GetCurrentTime() <= animationLastSeconds;

			// Example with animationLastSeconds 15: at 14 seconds remaining while running, the
			// animation starts once and later steps leave it alone. A pause makes gameIsRunning
			// false, and the next call kills it. The flag limits start and kill to one call each
			// per crossing.
			if (shouldRunLastSecondsAnimation)
			{
				if (!animationLastSecondsIsRunning)
				{
					animationLastSecondsIsRunning = true;
					AnimationHelper.StartAllAnimationsInChildren(this.gameObject, animationLastSecondsID);
				}
			}
			else
			{
				if (animationLastSecondsIsRunning)
				{
					animationLastSecondsIsRunning = false;
					AnimationHelper.KillDOTweenAnimationsInChildren(gameObject, animationLastSecondsID);
					Logger.Info("killing timer_end_animation " + animationLastSecondsID);
				}
			}
		}
		
		private void AtBeforeStopGame(GameChannel.BeforeStopGame e)
		{
			// Cleared before DetachListeners, so the UpdateLastSecondsAnimation call inside it,
			// which still sees the countdown, kills a running last-seconds animation.
			gameIsRunning = false;
			DetachListeners();
			StopTimer();
			UpdateLastSecondsAnimation();
			AnimationHelper.KillDOTweenAnimationsInChildren(gameObject, new List<string>() { "timer_show_animation" });
		}

		private void AtPauseGame(GameChannel.PauseGame ev)
		{
			// Set before the null check, so the flag follows the game even before any timer has
			// arrived.
			gameIsRunning = false;

			if (countdown == null)
				return;

			countdown.PauseCount();
			UpdateLastSecondsAnimation();
		}

		private void AtResumeGame(GameChannel.ResumeGame ev)
		{
			gameIsRunning = true;

			if (countdown == null)
				return;

			countdown.ResumeCount();
			UpdateLastSecondsAnimation();
		}

		private void DetachListeners()
		{
			if (endManagerBus != null)
				endManagerBus.RemoveAllListeners(this);
			// Runs while countdown is still set, so the animation state is updated against the
			// live timer before it is dropped.
			UpdateLastSecondsAnimation();
			if (countdown != null)
			{
				countdown.PauseCount();
				countdown.StatusChanged.RemoveListener(AtCounterNewState);
				countdown.StepChanged.RemoveListener(AtUpdateEndGameTimer);
				// Clearing countdown lets a later StartEndGameTimer be accepted again.
				countdown = null;
			}

			EventBus.Instance.RemoveAllListeners(this);
			endManagerBus = null;
			player = null;
		}
		
		public void ReleaseObject()
		{
			DetachListeners();
		}
	}
}
