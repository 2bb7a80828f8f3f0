/*
 * Drives the slide-in volume button and its on/off toggle. On Start it creates the Android bridge
 * class, finds the child Toggle's Animator and subscribes; when the sound manager arrives, the
 * toggle is set from the stored sound-effects setting with a fast animation. TurnOn and TurnOff
 * publish the new setting each time, but only a user toggle, with instantAnimation false, restarts
 * the auto-hide timer and publishes SoundButtonPressed. ShowVolumeButton plays the slide-in and,
 * with autoHide on, schedules the slide-out five seconds later.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using static Jalbelio.Events.ModalChannel;
using static Jalbelio.Events.DebugChannel;
using UnityEngine;
using Jalbelio.Modals;
using AlraVex;

public class VolumeButton : MHBehaviour 
{
	SoundManager sm;
	AndroidJavaClass androidClass;
	const float AUTO_CLOSE_TIMER = 5.0f;
	public bool autoHide = true;
	Animator turnOnAnimator;

	void Start () 
	{
		base.Start();
		// Creating the Java class goes through JNI, which needs the current thread attached to the
		// Java VM.
		AndroidJNI.AttachCurrentThread();
		androidClass = new AndroidJavaClass("com.jalbelio.solitaire.UnityBridge");
        Logger.Warn(androidClass.ToString());
		// Start throws if there is no child named Toggle, and TurnOn and TurnOff rely on
		// turnOnAnimator set here.
		GameObject toggle = transform.Find("Toggle").gameObject;
		turnOnAnimator = toggle.GetComponent<Animator>();
		AddListeners();
	}

	void AddListeners()
	{
		EventBus.Instance.AddListener<ProviderRequestAsync<SoundManager>>(this, AtSoundManager);
		EventBus.Instance.AddListener<ShowVolumeButton>(this, AtDebugAction);
	}

	void AtSoundManager(ProviderRequestAsync<SoundManager> ev)
	{
		sm = ev.instance;
		InitState();
	}

	void InitState()
	{
		bool sound = sm.GetSoundEffectsSetting();
		if (sound)
		{
			// Restoring the saved state passes true, so it neither counts as a press nor restarts
			// the auto-hide timer, though the setting is still republished.
			TurnOn(true);
		}
		else
		{
			TurnOff(true);
		}
	}

	/// <summary>
	/// The debug ShowVolumeButton event calls this with an empty message.
	/// </summary>
	public void ShowVolumeButton(string message)
	{
        EventBus.Instance.Publish<VolumeEventChannel.SoundButtonOpened>(new VolumeEventChannel.SoundButtonOpened());
        this.Log("VolumeButton", "Android Volume key pressed " + message);
		this.Log("VolumeButton", "Showing volume button");
		var anim = gameObject.GetComponent<Animator>();
		
		anim.Play("VolumeSlideIN");
		if (autoHide)
		{
			// CancelInvoke then Invoke restarts the countdown, so repeated shows or toggles keep
			// the button up until five seconds after the last one.
			this.CancelInvoke("HideVolumeButton");
			this.Invoke("HideVolumeButton", AUTO_CLOSE_TIMER);
		}
	}
	
	void HideVolumeButton()
	{
		var anim = gameObject.GetComponent<Animator>();
		
		anim.Play("VolumeSlideOUT");
	}

	public void TurnOn(bool instantAnimation)
	{
		if (instantAnimation)
		{
			// Speed 20 makes the toggle animation finish almost at once.
			turnOnAnimator.speed = 20;
		}
		else
		{
			// A toggle by the user plays at normal speed again after a restore.
			turnOnAnimator.speed = 1;
		}

		turnOnAnimator.Play("OFFtoON");
		EventBus.Instance.Publish<SoundChannel.SetSoundEffectsSetting>(new SoundChannel.SetSoundEffectsSetting(true));

		var systemVolume = AudioListener.volume;
		this.Log ("VolumeButton", "VolumeButton + system volume = " + systemVolume);

		if (!instantAnimation)
		{
			if (autoHide)
			{
				this.CancelInvoke("HideVolumeButton");
				this.Invoke("HideVolumeButton", AUTO_CLOSE_TIMER);
			}

			EventBus.Instance.Publish<VolumeEventChannel.SoundButtonPressed>(new VolumeEventChannel.SoundButtonPressed(VolumeEventChannel.SoundButtonAction.soundOn));
		}
	}

	public void TurnOff(bool instantAnimation)
	{
		if (instantAnimation)
		{
			turnOnAnimator.speed = 20;
		}
		else
		{
			turnOnAnimator.speed = 1;
		}
		turnOnAnimator.Play("ONtoOFF");
		EventBus.Instance.Publish<SoundChannel.SetSoundEffectsSetting>(new SoundChannel.SetSoundEffectsSetting(false));

		if (!instantAnimation)
		{
			if (autoHide)
			{
				this.CancelInvoke("HideVolumeButton");
				this.Invoke("HideVolumeButton", AUTO_CLOSE_TIMER);
			}

			EventBus.Instance.Publish<VolumeEventChannel.SoundButtonPressed>(new VolumeEventChannel.SoundButtonPressed(VolumeEventChannel.SoundButtonAction.soundOff));
		}
	}

	void AtDebugAction(ShowVolumeButton e)
	{
		ShowVolumeButton(string.Empty);
	}


}
