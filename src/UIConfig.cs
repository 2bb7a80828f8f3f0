/*
 * Applies app-wide settings once at Start: multi-touch, a screen that never sleeps, the target
 * frame rate, anti-aliasing, and DOTween initialisation with capacity for 400 tweens and 100
 * sequences.
 */
using UnityEngine;
using DG.Tweening;
public class UIConfig : MonoBehaviour {

	public bool multiTouchEnabled;
	public int antiAliasing;
	public int targetFrameRate = 30;

	// Use this for initialization
	void Start () {
		
		UnityEngine.Input.multiTouchEnabled = multiTouchEnabled;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = targetFrameRate;
		QualitySettings.antiAliasing = antiAliasing;
		DOTween.Init(false, false, LogBehaviour.Default);
		DOTween.SetTweensCapacity(400, 100);
	}
}
