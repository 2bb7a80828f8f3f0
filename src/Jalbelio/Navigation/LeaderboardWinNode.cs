using AlraVex;
using DG.Tweening;
using Jalbelio.Events;
using Jalbelio.Leaderboard;
using Jalbelio.Modals;
using UnityEngine;

namespace Jalbelio.Navigation
{
	/// <summary>
	/// The weekly ranks after a won tournament: the ranks view with the week's timer. Once the
	/// modal is in and the ranks are there, the view plays its rank-up animations.
	/// </summary>
	public class LeaderboardWinNode : Node
	{
		protected LeaderboardManager ldb;
		LeaderboardRanksViewModel view;
		bool entered;

		public LeaderboardWinNode()
		{
			EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<LeaderboardManager>>(this, e => ldb = e.instance);
		}

		public override bool IsValid(object args)
		{
			return true;
		}

		public override void Attach(MHScreen screen, object args)
		{
			entered = false;
			AttachModalWithCallback(GetResourceSlug("LeaderboardRanks"), screen);
		}

		protected override void CustomModalSetup(GameObject go)
		{
			view = go.GetComponent<LeaderboardRanksViewModel>();
			// The prefab's animation event: the end of RANKS_IN ends the enter animation.
			LeaderboardAnimationsCallbacks callbacks = go.GetComponentInChildren<LeaderboardAnimationsCallbacks>(true);
			foreach (DOTweenAnimation animation in go.GetComponentsInChildren<DOTweenAnimation>(true))
			{
				if (animation.id == "RANKS_IN")
				{
					animation.onComplete.AddListener(callbacks.EnterAnimationFinished);
				}
			}
			view.Init();
			view.AtEnterAnimationFinished.AddListener(view.TriggerSlotDragAnimation);
			// Held by the view, so that its DetachListeners drops it too.
			eventBus.AddListener<LeaderboardChannel.RankUpdate>(view, e => Animate());
		}

		protected override void AfterAttachOnScene(Modal model, ModalViewModel modalView)
		{
			model.myBus.AddListener<ModalChannel.AtModalInAnimationFinished>(this, e =>
			{
				entered = true;
				Animate();
			});
		}

		void Animate()
		{
			if (entered && view.ldb != null && view.ldb.HasRanksFor(view.type))
			{
				view.TriggerInAnimationIfARankUp();
			}
		}

		public override void Deattach(MHScreen screen, object args)
		{
			view.DetachListeners();
		}

		public override string GetFeatureSlug()
		{
			return "LeaderboardModal";
		}
	}
}
