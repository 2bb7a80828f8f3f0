/*
 * Closes the game results modal when the results flow finishes and may send a losing player to the
 * after-loss screen. On attach it keeps the modal view and child view model, captures the
 * tournament manager from a provider event and listens for the finish event. Listeners are removed
 * on detach and on destroy. The finish handler runs three steps in separate try blocks, so a
 * failure in one is logged without skipping the rest.
 */
using System;
using UnityEngine;
using Jalbelio.Modals;
using Jalbelio.Events;
using Jalbelio.Currencies;
using Jalbelio.Navigation;

public class GameResultsModal : Jalbelio.Base.MHBehaviour, IModalEventListener
{
	public ModalViewModel myModalView;
	IGameResultsVM viewModel;
	AlraVex.TournamentManager tm;

	public void AtModalAttach(ModalChannel.AtModalAttach e)
	{
		myModalView = e.modalViewModel;
		viewModel = gameObject.GetComponentInChildren<IGameResultsVM>();
		EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<AlraVex.BaseTournamentManager>>(this, 
		    (ev) => {
				// Stays null if the provided instance is not a TournamentManager.
				tm = ev.instance as AlraVex.TournamentManager;
			}
		);
		EventBus.Instance.AddListener<TournamentChannel.GameResultsModalFinished>(this, AtGameResultsModalFinished);
	}

		public void AtGameResultsModalFinished(TournamentChannel.GameResultsModalFinished ev)
		{
		try {
		foreach (AlraVex.AvatarView avatar in transform.GetComponentsInChildren<AlraVex.AvatarView>(true))
		{
			avatar.ReleaseObject();
		}	
		myModalView.Finish();
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}

		bool isPracticeGame = false;
		try {
			// A practice game means no current tournament but a practice model exists; with no
			// manager it counts as not practice.
			if (tm != null && tm.GetCurrentTournamentModel() == null && tm.GetPracticeGameModel() != null)
			{
				isPracticeGame = true;
			}
		}
			catch (Exception ex)
			{
			Debug.LogException(ex);
		}

		try {
			int currentMagic = 0;
			// currentMagic changes only if the callback runs during Publish; otherwise it stays 0
			// and no navigation happens.
			EventBus.Instance.Publish(new CurrenciesChannel.GetAvailableCurrency<Currency.Magic>
				(new CurrenciesChannel.UserAvailableCurrency((int magic) =>{currentMagic = magic;})));
			if (ev.result.IsAnyLose() && currentMagic > 0 && !isPracticeGame)
			{
					EventBus.Instance.Publish(new NavigationChannel.ResetStack(new AlraVex.MHNavigationChannel.AfterLoseTournamentMetaScreen()));
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
		}

	public void AtModalShow(ModalChannel.AtModalShow e)
	{
		viewModel.Init();
	}

	public void AtModalClickOverlay(ModalChannel.AtModalClickOverlay e)
	{
	}

	public void AtModalClickClose(ModalChannel.AtModalTouchClose e)
	{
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

	public void OnDestroy()
	{
		EventBus.Instance.RemoveAllListeners (this);
	}
}
