using AlraVex;
using AlraVex.MHSerializationChannel;
using DG.Tweening;
using Jalbelio.Events;
using Jalbelio.Modals;

namespace Jalbelio.Navigation
{
	/// <summary>
	/// A plain modal of the tournament screens (its element in the feature "TournamentModals"); one
	/// with a duration closes by itself after it.
	/// </summary>
	public class TournamentModalNode : Node
	{
		protected TournamentManager tm;
		readonly string element;
		readonly float duration;

		public TournamentModalNode(string element, float duration = 0f)
		{
			this.element = element;
			this.duration = duration;
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, e => tm = e.instance as TournamentManager);
		}

		public override bool IsValid(object args)
		{
			return true;
		}

		public override void Attach(MHScreen screen, object args)
		{
			AttachModalWithCallback(GetResourceSlug(element), screen);
		}

		protected override void AfterAttachOnScene(Modal model, ModalViewModel modalView)
		{
			if (duration > 0f)
			{
				DOTween.Sequence().AppendInterval(duration).AppendCallback(modalView.Finish);
			}
		}

		public override void Deattach(MHScreen screen, object args)
		{
		}

		public override string GetFeatureSlug()
		{
			return "TournamentModals";
		}
	}

	/// <summary>
	/// The won tournament's celebration after the tree's end transition.
	/// </summary>
	public class TournamentWinTransitionNode : TournamentModalNode
	{
		public TournamentWinTransitionNode() : base("WinTransition", 2f)
		{
		}
	}

	/// <summary>
	/// The modal of a won tournament.
	/// </summary>
	public class TournamentWinNode : TournamentModalNode
	{
		public TournamentWinNode() : base("TournamentWin")
		{
		}
	}

	/// <summary>
	/// The four kings going home, after a game won or lost by a full board.
	/// </summary>
	public class FourKingsAnimationNode : TournamentModalNode
	{
		public FourKingsAnimationNode() : base("FourKings", 2f)
		{
		}

		public override bool IsValid(object args)
		{
			IEndGameResult result = tm.GetGameResult();
			return result != null && (result.GetResult() == ResultType.Won4K || result.GetResult() == ResultType.Lost4K);
		}
	}

	/// <summary>
	/// The start ribbon over the round: closing it plays the round.
	/// </summary>
	public class GameStartNode : TournamentModalNode
	{
		public GameStartNode() : base("GameStart")
		{
		}

		protected override void AfterAttachOnScene(Modal model, ModalViewModel modalView)
		{
			model.myBus.AddListener<ModalChannel.AtModalTouchClose>(this, e => eventBus.Publish(new GameChannel.StartRibbonPlay()));
		}
	}

	/// <summary>
	/// After the practice game of a new player: closing it goes on to the tournament.
	/// </summary>
	public class AfterPracticeNode : TournamentModalNode
	{
		public AfterPracticeNode() : base("AfterPractice")
		{
		}

		public override bool IsValid(object args)
		{
			return tm.GetPracticeGameModel() != null;
		}

		public override void Attach(MHScreen screen, object args)
		{
			eventBus.Publish(new TournamentChannel.AfterPracticeOpen());
			// The tournament starts as the modal finishes, before a close listener added here hears it.
			eventBus.Publish(new TournamentChannel.TournamentOriginChanged(TournamentStartOrigin.AfterPractice));
			base.Attach(screen, args);
		}

		protected override void AfterAttachOnScene(Modal model, ModalViewModel modalView)
		{
			model.myBus.AddListener<ModalChannel.AtModalTouchClose>(this, e =>
			{
				eventBus.Publish(new TournamentChannel.AfterPracticeStartTournament());
			});
		}
	}

	/// <summary>
	/// The cooldown screen after a lost tournament (TournamentCooldownVM).
	/// </summary>
	public class TournamentCooldownNode : TournamentModalNode
	{
		public TournamentCooldownNode() : base("TournamentCooldown")
		{
		}
	}

	/// <summary>
	/// The quit screen over a round: quitting forfeits it.
	/// </summary>
	public class QuitScreenNode : TournamentModalNode
	{
		readonly bool isInTree;

		public QuitScreenNode() : this(false)
		{
		}

		protected QuitScreenNode(bool isInTree) : base("QuitScreen")
		{
			this.isInTree = isInTree;
		}

		protected override void AfterAttachOnScene(Modal model, ModalViewModel modalView)
		{
			modalView.myContentGO.GetComponentInChildren<QuitScreenViewModel>().Init(isInTree);
		}
	}

	/// <summary>
	/// The quit screen over the tournament tree: quitting leaves the tournament as it is.
	/// </summary>
	public class QuitMenuNode : QuitScreenNode
	{
		public QuitMenuNode() : base(true)
		{
		}
	}
}
