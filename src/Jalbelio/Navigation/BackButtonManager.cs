/*
 * Turns a release of the Escape key into a close request for the current modal. Start deactivates
 * the object unless BackButtonLorroVel is present and enabled. Otherwise listeners track the
 * current modal and whether the button may act. Acting stays off until the splash screen loader
 * finishes or an enable event arrives. Key releases go through a ThrottleCallback with a throttle
 * time of 0.5, and ExecuteBack then publishes the close event on the modal's own bus.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using static Jalbelio.Events.ModalChannel;
using Jalbelio.Modals;
using Jalbelio.Navigation;
using SplashScreenLoaderChannel = MHSplashScreenLoader.MHSplashScreenLoaderChannel;
using AlraVex;
using UnityEngine;

namespace Jalbelio.Navigation
{
	public class BackButtonManager : MHBehaviour
	{
		private bool canUse = false;
		private ModalInsertable currentModal = null;
		private ThrottleCallback throttleCallback;

		#region MonoBehaviour
		void Start()
		{
            base.Start();

			throttleCallback = new ThrottleCallback(ExecuteBack, "BackButtonThrottle");
			throttleCallback.throttleTime = 0.5f;

			BackButtonLorroVel backButtonLorroVel = GetLorroVel<BackButtonLorroVel>();
			if (backButtonLorroVel == null || !backButtonLorroVel.enabled.AsBool)
			{
				gameObject.SetActive(false);
				return;
			}
			AddListeners();
		}

		void Update()
		{
			if (BackButtonPressed())
			{
				throttleCallback.Trigger();
			}
		}

		void OnDestroy()
		{
			eventBus.RemoveAllListeners(this);
		}
		#endregion

		#region Private Methods
		private void AddListeners()
		{
			eventBus.AddListener<SlotChannel.CurrentModalChanged>(
				this,
				delegate (SlotChannel.CurrentModalChanged e)
				{
					if (e.modalVM != null)
					{
						// Takes the ModalInsertable from the first child of the modal's content
						// object. A null modal leaves the previously stored one in place.
						currentModal = e.modalVM.myContentGO.transform.GetChild(0).gameObject.GetComponent<ModalInsertable>();
					}
				}
			);
			eventBus.AddListener<QuitScreenChannel.EnableBackButton>(this, AtEnableBackButton);
			eventBus.AddListener<QuitScreenChannel.DisableBackButton>(this, AtDisableBackButton);
            eventBus.AddListener<SplashScreenLoaderChannel.SplashScreenLoaderFinished>(
                this, delegate(SplashScreenLoaderChannel.SplashScreenLoaderFinished e) {
                    canUse = true;
                }
            );
		}

		private bool BackButtonPressed()
		{
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				return true;
			}
			return false;
		}

		private void ExecuteBack()
		{
			if (!canUse)
			{
				return;
			}

			if (currentModal == null)
			{
				Log("Back button pressed but no current modal");
				return;
			}
			Log("Back button pressed. Sending close event to " + currentModal.modalView.gameObject.name);
			// The close event goes on the modal model's own bus, not the global event bus.
			currentModal.modalView.GetModel().myBus.Publish(new AtModalTouchClose(true));
		}

		private void AtEnableBackButton(QuitScreenChannel.EnableBackButton e)
		{
			canUse = true;
		}

		private void AtDisableBackButton(QuitScreenChannel.DisableBackButton e)
		{
			canUse = false;
		}
		#endregion
	}
}
