using UnityEngine;
using System;

using DG.Tweening;

/// <summary>
/// This triggers the throttled callback but it always waits for the throttle time duration before calling the callback.
/// Every trigger restarts the wait, so the callback only runs once no trigger has arrived for the whole throttle time.
/// </summary>
public class DebounceCallback : ThrottleCallback {

	#region implemented abstract members of ThrottleCallback
	protected DG.Tweening.Tween timer;

	public DebounceCallback(Action callback, string debugName) : base(callback, debugName) {
		int tweenValue = 0;
		// A looping tween of throttleTime seconds serves as the timer. The 0-to-100 value is never
		// read; only the end of each loop matters.
		timer = DOTween.To(()=> tweenValue, x => tweenValue = x, 100, throttleTime)
		.SetDelay(0)
		.SetEase(Ease.Linear)
		.SetLoops(-1)
		.SetId("DebounceCallback"+debugName)
			.OnStepComplete(ActuallyCallTheCallback)
			.OnPlay(()=>{if(debug){Log("OnPlay " + debugName); }})
			.Pause()
		;
	}

	/// <summary>
	/// Triggers 0.1 seconds apart with a 0.5 second throttle keep pushing the callback back until
	/// they stop.
	/// </summary>
	public override void Trigger() {
		if(debug) { Log("Trigger " + debugName); }
		// if the timer is running we need to ignore this
		ignoredTrigger = timer.IsPlaying();
		// pause the timer.
		timer.Pause();
		// don't call, instead restart the timer from zero and play it.
		timer.Restart();
		timer.PlayForward();
	}

	protected void ActuallyCallTheCallback() {
		// Paused first, so the loop does not fire again until the next Trigger.
		timer.Pause();
		if(debug) { Log("ActuallyCallTheCallback " + debugName); }
		if(callback != null) {
			callback();
		}
	}
	#endregion
}
