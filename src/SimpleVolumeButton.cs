/*
 * Implements a sound-effects on/off button. It shows the setting through two alternate GameObjects
 * and a localized label, and publishes the new setting on the global EventBus. Start asks the
 * SoundManager provider for the stored setting and applies it without a tracking event; after
 * that, clicks toggle the setting through a throttle. The pointer handlers drive the
 * SelectableStateGraphic of both icon objects, so the two highlight and press together.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SimpleVolumeButton:MHBehaviour,IPointerClickHandler,IPointerEnterHandler,IPointerExitHandler,IPointerDownHandler,IPointerUpHandler
{
	public GameObject soundOnGO;	
	public GameObject soundOffGO;

	public Text text;

	private bool isOn;

	private ThrottleCallback callback;

	private void Start()
	{
		base.Start();
		
		// Applying the stored value still publishes SetSoundEffectsSetting with that value, but
		// passes false so no SoundButtonPressed tracking event is sent for the initial state.
		eventBus.AddListener<StickyChannel.ProviderRequestAsync<SoundManager>>(this,e => 
		{
			var response = e.instance.GetSoundEffectsSetting();
		
			isOn = response;
		
			if(response)
			{
				TurnOn(false);
			}else
			{
				TurnOff(false);
			}
		});
	}
	
	protected void TurnOn(bool sendTrackingEvent = true)
	{
		soundOnGO.SetActive(true);
		soundOffGO.SetActive(false);

		text.text = Language.Get("SOUND_ON");
		// Tracking goes to this behaviour's eventBus, while the setting change goes to
		// EventBus.Instance.
		if(sendTrackingEvent)
			eventBus.Publish(new VolumeEventChannel.SoundButtonPressed(VolumeEventChannel.SoundButtonAction.soundOn));
		EventBus.Instance.Publish(new SoundChannel.SetSoundEffectsSetting(true));

		isOn = true;
	}

	protected void TurnOff(bool sendTrackingEvent = true)
	{
		soundOnGO.SetActive(false);
		soundOffGO.SetActive(true);

		text.text = Language.Get("SOUND_OFF");
		if(sendTrackingEvent)
			eventBus.Publish(new VolumeEventChannel.SoundButtonPressed(VolumeEventChannel.SoundButtonAction.soundOff));
		EventBus.Instance.Publish(new SoundChannel.SetSoundEffectsSetting(false));
		
		isOn = false;
	}

	/// <summary>
	/// Uses isOn rather than the icons' active state, so it depends on TurnOn, TurnOff or the
	/// provider callback having set isOn.
	/// </summary>
	protected void Toggle()
	{
		if(isOn)
		{
			TurnOff(true);
		}else
		{
			TurnOn(true);
		}	
	}
	
	public void OnPointerClick(PointerEventData e)
	{
		// One ThrottleCallback is created on the first click and reused, so its throttleTime of
		// 0.5 applies across every later click.
		if (callback == null) {
			callback = new ThrottleCallback(Toggle, "SImpleVolumeButtonToggle");
			callback.throttleTime = 0.5f;
		}

		callback.Trigger();
	}

	public void OnPointerEnter(PointerEventData e)
	{
		var sGS = soundOnGO.GetComponent<SelectableStateGraphic>();
		// Hover changes skip a graphic that is Pressed, so entering or leaving during a press
		// keeps the pressed look until OnPointerUp sets Normal.
		if(sGS != null && sGS.currentState != SelectableStateGraphic.SelectionState.Pressed)sGS.DoTransition(SelectableStateGraphic.SelectionState.Highlighted);
		
		sGS = soundOffGO.GetComponent<SelectableStateGraphic>();
		if(sGS != null && sGS.currentState != SelectableStateGraphic.SelectionState.Pressed)sGS.DoTransition(SelectableStateGraphic.SelectionState.Highlighted);
	}

	public void OnPointerExit(PointerEventData e)
	{
		var sGS = soundOnGO.GetComponent<SelectableStateGraphic>();
		if(sGS != null && sGS.currentState != SelectableStateGraphic.SelectionState.Pressed)sGS.DoTransition(SelectableStateGraphic.SelectionState.Normal);
		
		sGS = soundOffGO.GetComponent<SelectableStateGraphic>();
		if(sGS != null && sGS.currentState != SelectableStateGraphic.SelectionState.Pressed)sGS.DoTransition(SelectableStateGraphic.SelectionState.Normal);
	}

	public void OnPointerDown(PointerEventData e)
	{
		var sGS = soundOnGO.GetComponent<SelectableStateGraphic>();
		// Press and release change the state whatever it currently is, unlike enter and exit.
		if(sGS != null)sGS.DoTransition(SelectableStateGraphic.SelectionState.Pressed);
		
		sGS = soundOffGO.GetComponent<SelectableStateGraphic>();
		if(sGS != null)sGS.DoTransition(SelectableStateGraphic.SelectionState.Pressed);

	}
	public void OnPointerUp(PointerEventData e)
	{
		var sGS = soundOnGO.GetComponent<SelectableStateGraphic>();
		if(sGS != null)sGS.DoTransition(SelectableStateGraphic.SelectionState.Normal);
		
		sGS = soundOffGO.GetComponent<SelectableStateGraphic>();
		if(sGS != null)sGS.DoTransition(SelectableStateGraphic.SelectionState.Normal);
	}
}
