using AlraVex;
using Jalbelio.Events;
using Jalbelio.Modals;
using Jalbelio.Navigation;

namespace Jalbelio.VersusSolitaire
{
	/// <summary>
	/// The pre-game ribbon: the pause dialog's ribbon, left in start mode.
	/// </summary>
	public class PreGameRibbonNode : VersusPauseModalNode
	{
		protected override void AfterAttachOnScene(Modal model, ModalViewModel modalView)
		{
		}
	}

	/// <summary>
	/// The post-game ribbon with the result of the match that is ending; it goes with the match.
	/// </summary>
	public class PostGameRibbonNode : Node
	{
		BaseTournamentManager tm;

		public PostGameRibbonNode()
		{
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, e => tm = e.instance);
		}

		public override bool IsValid(object args)
		{
			return true;
		}

		public override void Attach(MHScreen screen, object args)
		{
			AttachModalWithCallback(GetResourceSlug("PostGameRibbon"), screen);
		}

		protected override void AfterAttachOnScene(Modal model, ModalViewModel modalView)
		{
			modalView.myContentGO.GetComponentInChildren<VersusResultRibbonVM>().result = tm.GetGameResult() as EndGameResult;
		}

		public override void Deattach(MHScreen screen, object args)
		{
		}

		public override string GetFeatureSlug()
		{
			return "PostGameRibbon";
		}
	}
}
