using System.Collections.Generic;
using AlraVex;
using Jalbelio.Events;
using Jalbelio.MHResources;
using Jalbelio.Navigation;
using N = AlraVex.MHNavigationChannel;

namespace Jalbelio.SinglePlayer
{
	/// <summary>
	/// The single-player build's own screens.
	/// </summary>
	public class SinglePlayerNavigationChannel : GameEvent
	{
		public class SettingsScreen : MHScreen
		{
			public SettingsScreen(Manager.ScreenType screenType) : base(false, screenType) { }
		}

		public class ScoreRulesScreen : MHScreen
		{
			public ScoreRulesScreen() : base(false) { }
		}

		public class StatisticsScreen : MHScreen
		{
			public StatisticsScreen() : base(false) { }
		}
	}

	/// <summary>
	/// The single-player build's flow: the splash, then the game (the round screen), with the results
	/// and the settings over it.
	/// </summary>
	public class SinglePlayerScreenFlow : IScreenFlow
	{
		public void Setup(Manager nav, IEventBus bus)
		{
			bus.Publish(new StickyChannel.RegisterNode(typeof(N.ApplicationRoot).Name, new ApplicationRootNode()));
			bus.Publish(new StickyChannel.RegisterNode(typeof(N.ApplicationStartMetaScreen).Name, null));
			bus.Publish(new StickyChannel.RegisterNode(typeof(N.SplashScreenLoaderScreen).Name, new SplashScreenLoaderNode()));
			bus.Publish(new StickyChannel.RegisterNode(typeof(N.TournamentRoundScreen).Name, new SinglePlayerGameNode()));
			bus.Publish(new StickyChannel.RegisterNode(typeof(N.GameResultsScreen).Name, new SinglePlayerResultsNode()));
			bus.Publish(new StickyChannel.RegisterNode(typeof(SinglePlayerNavigationChannel.SettingsScreen).Name, new SettingsNode()));
		}

		public Dictionary<string, MHScreen[]> GetScreens()
		{
			return new Dictionary<string, MHScreen[]>
			{
				{ typeof(N.ApplicationStartMetaScreen).Name, new MHScreen[] { new N.SplashScreenLoaderScreen(), new N.TournamentRoundScreen(Manager.ScreenType.Screen) } }
			};
		}
	}

	/// <summary>
	/// The game screen (GameModalSinglePlayer with GameSinglePlayer): a finished game opens the
	/// results over it; a new game or a redeal opens it afresh.
	/// </summary>
	public class SinglePlayerGameNode : Node
	{
		public override bool IsValid(object args)
		{
			return true;
		}

		public override void Attach(MHScreen screen, object args)
		{
			destroyModalImmediatelyAtDetach = true;
			ignoreExitTransition = true;
			AttachModalWithCallback(GetResourceSlug("GameModalSinglePlayer"), screen);
			eventBus.AddListener<GameChannel.TheGameHasFinished>(this, e => eventBus.Publish(new NavigationChannel.Open(new N.GameResultsScreen(Manager.ScreenType.Modal))));
			eventBus.AddListener<GameChannel.NewGameSinglePlayerPressed>(this, e =>
			{
				eventBus.Publish(new NavigationChannel.Continue(new N.TournamentRoundScreen(Manager.ScreenType.Screen)));
				eventBus.Publish(new NavigationChannel.Close(screen));
			});
		}

		public override void Deattach(MHScreen screen, object args)
		{
			eventBus.RemoveAllListeners(this);
		}

		public override NodeResources GetResourcePaths()
		{
			return new NodeResources(new List<ResourceOptions>
			{
				new ResourceOptions(GetResourceSlug("GameModalSinglePlayer"), ResourceType.Required),
				new ResourceOptions(new FeatureSkinElementSlugs("PlayerBoard", "SolitaireBoard"), ResourceType.Required)
			});
		}

		public override string GetFeatureSlug()
		{
			return "GameModal";
		}
	}

	/// <summary>
	/// The results of a single-player game (GameResultsVMSinglePlayer).
	/// </summary>
	public class SinglePlayerResultsNode : GameResultsNode
	{
		public override string GetFeatureSlug()
		{
			return "GameResultsSinglePlayer";
		}
	}

	/// <summary>
	/// The settings, a modal closed by its close button.
	/// </summary>
	public class SettingsNode : Node
	{
		public override bool IsValid(object args)
		{
			return true;
		}

		public override void Attach(MHScreen screen, object args)
		{
			AttachModalWithCallback(GetResourceSlug("Settings"), screen);
		}

		public override void Deattach(MHScreen screen, object args)
		{
		}

		public override string GetFeatureSlug()
		{
			return "Settings";
		}
	}
}
