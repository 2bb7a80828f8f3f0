using DG.Tweening;
using Jalbelio.Events;
using Jalbelio.Modals;

/// <summary>
/// The quit screen's modal: its OUT animation ends in the view's HideFinished, and the back key
/// counts as Continue.
/// </summary>
public class QuitScreenModal : ModalListener
{
	public override void AtModalAttach(ModalChannel.AtModalAttach e)
	{
		base.AtModalAttach(e);
		QuitScreenViewModel view = GetComponent<QuitScreenViewModel>();
		foreach (DOTweenAnimation animation in GetComponentsInChildren<DOTweenAnimation>(true))
		{
			if (animation.id == "OUT")
			{
				animation.onComplete.AddListener(view.HideFinished);
			}
		}
	}

	public override void AtModalClickClose(ModalChannel.AtModalTouchClose e)
	{
		GetComponent<QuitScreenViewModel>().Continue();
	}

	public void Finish()
	{
		myModalView.Finish();
	}
}
