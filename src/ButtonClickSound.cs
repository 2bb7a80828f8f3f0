/*
 * Publishes a button-click sound event on the event bus whenever the pointer clicks, passing each
 * click through a ThrottleCallback and skipping it for a non-interactable button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Jalbelio.Base;

[RequireComponent(typeof(Button))]
public class ButtonClickSound : MHBehaviour, IPointerClickHandler {
	private Button button;
	protected ThrottleCallback eventTrigger;

	void Start() {
		base.Start();
		button = GetComponent<Button>();
		eventTrigger = new ThrottleCallback(AtTouch, "ButtonClickSound");
		eventTrigger.throttleTime = 0.2f;
	}

	public void OnPointerClick(PointerEventData e) {
		    eventTrigger.Trigger();
    }

	/// <summary>
	/// If no Button was found, the sound still publishes; only an existing button that is not
	/// interactable suppresses it.
	/// </summary>
	protected void AtTouch() {
            if(button != null){
                if(button.interactable){
                    eventBus.Publish(new SoundChannel.ButtonClickSoundEvent());
                }
            }
            else{
               eventBus.Publish(new SoundChannel.ButtonClickSoundEvent());
            }
	}
}
