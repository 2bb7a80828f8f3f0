/*
 * Game modal for versus mode that answers modal lifecycle events. On attach it keeps the modal
 * view and waits for a single PlayersReady, which it forwards to the GameVersus on the same
 * object. The close touch opens the pause modal only while that game is running. Detach removes
 * every listener this component registered.
 */
using UnityEngine;
using Jalbelio.Events;
using Jalbelio.Modals;
using Jalbelio.Base;
using Jalbelio.Navigation;
using AlraVex;
using static Jalbelio.VersusSolitaire.VersusNavigationChannel;

namespace Jalbelio.VersusSolitaire
{
	[DisallowMultipleComponent]
	public class GameVersusModal : GameModalKlondike, IModalEventListener

	{
		public void AtModalAttach(ModalChannel.AtModalAttach e)
		{
			myModalView = e.modalViewModel;
			EventBus.Instance.AddListener<GameVersusChannel.PlayersReady>(this, AtPlayersReady);
		}

		public void AtModalShow(ModalChannel.AtModalShow e)
		{
		}

		public void AtModalClickOverlay(ModalChannel.AtModalClickOverlay e)
		{
		}

		public void AtModalClickClose(ModalChannel.AtModalTouchClose e)
		{
			// When the game is not running (before start, while paused or after stop begins), the
			// close touch does nothing.
			if (GetComponent<GameVersus>().gameIsRunning)
			{
				EventBus.Instance.Publish(new NavigationChannel.Open(new VersusPauseModalScreen(Navigation.Manager.ScreenType.Modal)));
			}
		}

		public void AtModalHide(ModalChannel.AtModalHide e)
		{
		}

		public void AtModalDetach(ModalChannel.AtModalDetach e)
		{
			EventBus.Instance.RemoveAllListeners(this);
		}

		public void AtModalEnter(ModalChannel.AtModalEnter e)
		{
			myModalView.node.AfterEnterAnimationFinished();
		}

		public void AtModalExit(ModalChannel.AtModalExit e)
		{
		}

		public void AtModalInAnimationFinished(ModalChannel.AtModalInAnimationFinished e)
		{
		}

		public void AtModalOutAnimationFinished(ModalChannel.AtModalOutAnimationFinished e)
		{
		}

		private void AtPlayersReady(GameVersusChannel.PlayersReady e)
		{
			// Forwards the event once, then unsubscribes so a later PlayersReady cannot call
			// PlayersAreReady again.
			GetComponent<GameVersus>().PlayersAreReady();
			EventBus.Instance.RemoveListener<GameVersusChannel.PlayersReady>(this, AtPlayersReady);
		}
	}
}
