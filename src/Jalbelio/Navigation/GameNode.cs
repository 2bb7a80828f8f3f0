using System.Collections.Generic;
using AlraVex;
using Jalbelio.Events;
using Jalbelio.MHResources;

namespace Jalbelio.Navigation
{
	/// <summary>
	/// The round screen: the match modal (GameModalKlondike, Game) with the start ribbon over it. When
	/// the game has finished the results follow, then the tournament: the next round, or the win
	/// screens after the finale. A forfeit is left to the quit screen, which resets the stack.
	/// </summary>
	public class GameNode : Node
	{
		protected TournamentManager tm;

		public GameNode()
		{
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, e => tm = e.instance as TournamentManager);
		}

		public override bool IsValid(object args)
		{
			return true;
		}

		public override void Attach(MHScreen screen, object args)
		{
			destroyModalImmediatelyAtDetach = true;
			ignoreExitTransition = true;
			AttachModalWithCallback(GetResourceSlug("GameModalKlondike"), screen);
			eventBus.AddListener<GameChannel.TheGameHasFinished>(this, AtGameFinished);
			eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.GameStartMetaScreen()));
		}

		public override void Deattach(MHScreen screen, object args)
		{
			eventBus.RemoveListener<GameChannel.TheGameHasFinished>(this, AtGameFinished);
		}

		protected virtual void AtGameFinished(GameChannel.TheGameHasFinished e)
		{
			if (e.gameResult.GetResult() == ResultType.Forfeit)
			{
				return;
			}
			eventBus.Publish(new NavigationChannel.Continue(new MHNavigationChannel.GameEndMetaScreen()));
			foreach (MHScreen next in GetScreensAfterResults())
			{
				eventBus.Publish(new NavigationChannel.Continue(next));
			}
			eventBus.Publish(new NavigationChannel.Close(screen));
		}

		protected virtual MHScreen[] GetScreensAfterResults()
		{
			if (tm.GetCurrentTournamentModel().IsFinishedWithFinalePlayed())
			{
				return new MHScreen[] { new MHNavigationChannel.TournamentWinMetaScreen(), new MHNavigationChannel.AfterWinTournamentMetaScreen() };
			}
			return new MHScreen[] { new MHNavigationChannel.TournamentMetaScreen() };
		}

		public override NodeResources GetResourcePaths()
		{
			return new NodeResources(new List<ResourceOptions>
			{
				new ResourceOptions(GetResourceSlug("GameModalKlondike"), ResourceType.Required),
				new ResourceOptions(new FeatureSkinElementSlugs("PlayerBoard", "SolitaireBoard"), ResourceType.Required),
				new ResourceOptions(new FeatureSkinElementSlugs("Avatar", "Avatar"), ResourceType.Pooled, 2)
			});
		}

		public override string GetFeatureSlug()
		{
			return "GameModal";
		}
	}

	/// <summary>
	/// The practice game of a new player: a round against one opponent, played once; after its
	/// results the flow it stands in goes on.
	/// </summary>
	public class PracticeGameNode : GameNode
	{
		public override bool IsValid(object args)
		{
			return !tm.WasPracticePlayed();
		}

		public override void Attach(MHScreen screen, object args)
		{
			tm.StartPractice();
			base.Attach(screen, args);
		}

		protected override MHScreen[] GetScreensAfterResults()
		{
			return new MHScreen[0];
		}
	}
}
