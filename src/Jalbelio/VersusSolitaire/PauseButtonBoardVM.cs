/*
 * Pause button on the versus board. It is hidden at Init, shown when StartGame or ResumeGame
 * arrives, and hidden on PauseGame. Clicks pass through a throttle to AtClick, which opens the
 * pause modal only while the GameVersus from the provider is running. DetachListeners clears the
 * references, button handlers and bus listeners, and runs both on destroy and on release to the
 * pool.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using AlraVex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Jalbelio.Navigation;
using static Jalbelio.VersusSolitaire.VersusNavigationChannel;

namespace Jalbelio.VersusSolitaire
{
	public class PauseButtonBoardVM : MHBehaviour, IPoolRelease
	{
		protected ThrottleCallback click;
		protected GameVersus game;

		public void Init()
		{
			// The game reference arrives through the provider that GameVersus publishes. AtClick
			// reads game.gameIsRunning, so a click before that provider answers would hit a null
			// game.
			EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<GameVersus>>(this, delegate (StickyChannel.ProviderRequestAsync<GameVersus> ev)
			{
				game = ev.instance;
			});

			EventBus.Instance.AddListener<GameVersusChannel.StartGame>(this, AtStartGame);
			EventBus.Instance.AddListener<GameChannel.PauseGame>(this, AtPauseGame);
			EventBus.Instance.AddListener<GameChannel.ResumeGame>(this, AtResumeGame);

			// A throttleTime of 1 limits how often clicks reach AtClick.
			click = new ThrottleCallback(AtClick, "PauseButtonBoard");
			click.throttleTime = 1f;

			GetComponent<Button>().onClick.AddListener(click.Trigger);
			gameObject.SetActive(false);
		}

		protected void AtClick()
		{
			Log("AtClick" + game.gameIsRunning);
			if (game.gameIsRunning)
			{
				EventBus.Instance.Publish(new NavigationChannel.Open(new VersusPauseModalScreen(Navigation.Manager.ScreenType.Modal)));
			}
		}

		protected void DetachListeners()
		{
			game = null;
			click = null;
			GetComponent<Button>().onClick.RemoveAllListeners();
			EventBus.Instance.RemoveAllListeners(this);
		}

		private void AtStartGame(GameVersusChannel.StartGame ev)
		{
			gameObject.SetActive(true);
		}

		private void AtPauseGame(GameChannel.PauseGame ev)
		{
			gameObject.SetActive(false);
		}

		private void AtResumeGame(GameChannel.ResumeGame ev)
		{
			gameObject.SetActive(true);
		}

		void OnDestroy()
		{
			DetachListeners();
		}

		public void ReleaseObject()
		{
			// Listeners are detached before the object returns to the pool, so a reused instance
			// needs Init again.
			DetachListeners();
			PoolManager.ReleaseObject(gameObject);
		}
	}
}
