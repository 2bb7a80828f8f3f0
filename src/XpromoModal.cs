/*
 * Drives a cross-promo modal whose banner arrives by event after attach: a success event passes
 * the banner to the view model, and a failure closes the modal. A failure may come before the
 * modal is shown, so shouldFinish records it and AtModalShow finishes then; once shown, a failure
 * finishes at once. Finishing removes every listener this object added before finishing the view.
 */
using Jalbelio;
using UnityEngine;
using Jalbelio.Events;
using Jalbelio.Base;
using static Jalbelio.Events.ModalChannel;
using UnityEngine.UI;

public class XpromoModal : MHBehaviour, IModalEventListener {
	private ModalViewModel myModalView;
	private bool shouldFinish;
	private bool modalShown;

	public void AtModalAttach(AtModalAttach e)
	{
		myModalView = e.modalViewModel;
		myModalView.ShowCloseButton();
		shouldFinish = false;
		modalShown = false;
		gameObject.GetComponent<XpromoViewModel>().Initialize();

		EventBus.Instance.AddListener<Jalbelio.Events.XPromoChannel.AtSuccess>( this,
			ev => 
			{
				Logger.Info("bg image path is " + ev.bannerVersion.image);
				Logger.Info("url path is " + ev.banner.url);
				gameObject.GetComponent<XpromoViewModel>().GotInterstitialBanner(ev);
			}
			);

		EventBus.Instance.AddListener<Jalbelio.Events.XPromoChannel.AtFailed>(this,
			ev => 
			{
				shouldFinish = true;
				if (modalShown) 
				{
					FinishModal();
				}
			}
		);

		EventBus.Instance.AddListener<GameChannel.TheGameHasFinished>(this, AtTheGameHasFinished);
	}
	
	//Start showing and animation - my data has been inserted
	public void AtModalShow(AtModalShow e) 
	{
		// A failure that arrived between attach and show is acted on here.
		if (shouldFinish) 
		{
			FinishModal();
		}
		modalShown = true;
	}	

	public void AtModalClickOverlay(AtModalClickOverlay e){}
	
	public void AtModalClickClose(AtModalTouchClose e)
	{
		FinishModal();
	}
	
	public void AtModalHide(AtModalHide e){}
	public void AtModalDetach(AtModalDetach e){}

	public void AtTheGameHasFinished(GameChannel.TheGameHasFinished e){}

	private void FinishModal()
	{
		shouldFinish = false;
		// Removing listeners first keeps a late success or failure event from reaching a modal
		// that is already finished.
		EventBus.Instance.RemoveAllListeners(this);
		myModalView.Finish();
	}

	public void AtModalEnter(AtModalEnter ev)
	{}
	
	public void AtModalExit(AtModalExit ev)
	{}
	
	public void AtModalInAnimationFinished(AtModalInAnimationFinished ev)
	{}
	
	public void AtModalOutAnimationFinished(AtModalOutAnimationFinished ev)
	{}
}
