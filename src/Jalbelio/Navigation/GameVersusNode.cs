/*
 * Navigation node for the versus game screen. It attaches the GameVersusModal and opens the
 * pre-game ribbon. When the game finishes, it continues to one of two tournament meta screens and
 * closes itself. The tournament manager reference arrives through a provider listener registered
 * in the constructor and is read only when the game finishes. Attach and Deattach pair the two
 * game-channel subscriptions, and GetResourcePaths lists the required and pooled prefabs the modal
 * and its boards use.
 */
using System.Collections.Generic;
using Jalbelio.MHResources;
using AlraVex;
using Jalbelio.Events;
using Jalbelio.VersusSolitaire;
using static Jalbelio.VersusSolitaire.VersusNavigationChannel;

namespace Jalbelio.Navigation
{
	public class GameVersusNode : Node
	{
		protected VersusTournamentManager tm;

		public GameVersusNode()
		{
			// Caches the tournament manager from the provider event. The cast is a direct cast, so
			// a manager that is not a VersusTournamentManager throws here instead of leaving tm
			// null.
			EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, delegate (StickyChannel.ProviderRequestAsync<BaseTournamentManager> ev)
			{
				tm = (VersusTournamentManager)ev.instance;
			});
		}

		public override bool IsValid(object args)
		{
			return true;
		}

		public override void Attach(MHScreen screen, object args)
		{
			destroyModalImmediatelyAtDetach = true;
			ignoreExitTransition = true;
			this.AttachModalWithCallback(GetResourceSlug("GameVersusModal"), screen);
			// Subscribed here and removed in Deattach, so these handlers only run while the node
			// is attached.
			EventBus.Instance.AddListener<GameChannel.TheGameHasFinished>(this, AtGameFinished);
			EventBus.Instance.AddListener<GameChannel.BeforeStopGame>(this, AtBeforeStopGame);
			// The pre-game ribbon is opened as its own modal screen after the game modal has been
			// requested.
			EventBus.Instance.Publish(new NavigationChannel.Open(
				new PreGameRibbonScreen(Manager.ScreenType.Modal)));
		}

		public override void Deattach(MHScreen screen, object args)
		{
			EventBus.Instance.RemoveListener<GameChannel.TheGameHasFinished>(this, AtGameFinished);
			EventBus.Instance.RemoveListener<GameChannel.BeforeStopGame>(this, AtBeforeStopGame);
		}

		protected void AtGameFinished(GameChannel.TheGameHasFinished e)
		{
			// Continues to the win meta screen only when the tournament is finished and its finale
			// has been played. Every other state, including a finished earlier round, goes to the
			// regular tournament meta screen. The screen is closed after the Continue is
			// published. This relies on tm having been set by the constructor's listener.
			if (tm.versusTournament.IsFinishedWithFinalePlayed())
			{
				eventBus.Publish(new NavigationChannel.Continue(new MHNavigationChannel.TournamentWinMetaScreen()));
			}
			else
			{
				eventBus.Publish(new NavigationChannel.Continue(new MHNavigationChannel.TournamentMetaScreen()));
			}
			eventBus.Publish(new NavigationChannel.Close(screen));
		}

		protected void AtBeforeStopGame(GameChannel.BeforeStopGame e)
		{
			eventBus.Publish(new NavigationChannel.Open(new PostGameRibbonScreen()));
		}

		public override NodeResources GetResourcePaths()
		{
			// Pooled entries carry a count (110 for Card, 60 for Pile, 40 for
			// ScoreAnimationNumber, 2 or 1 for the rest), while every Required entry passes 1.
			// Bottom and Top variants of the same element are listed as separate entries.
			List<ResourceOptions> resources = new List<ResourceOptions>();
			resources.Add(new ResourceOptions(GetResourceSlug("GameVersusModal"), ResourceType.Required, 1));

			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("Card", "Card"), ResourceType.Pooled, 110));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("Pile", "Pile"), ResourceType.Pooled, 60));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("ScoreText", "ScoreTextContainer"), ResourceType.Pooled, 2));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("NewGameButton", "NewGameButton"), ResourceType.Pooled, 2));
			
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("ScoreProgressBar", "ScoreProgressBarBottom"), ResourceType.Pooled, 1));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("ScoreProgressBar", "ScoreProgressBarTop"), ResourceType.Pooled, 1));

			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("FloatingScores", "ScoreAnimationNumber"), ResourceType.Pooled, 40));
			
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("EndGameTimer", "EndGameTimerBottom"), ResourceType.Pooled, 1));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("EndGameTimer", "EndGameTimerTop"), ResourceType.Pooled, 1));

			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("PlayerBoard", "SolitaireBoard"), ResourceType.Required, 1));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("PlayerBoard", "PlayerFoundationBottom"), ResourceType.Required, 1));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("PlayerBoard", "PlayerFoundationTop"), ResourceType.Required, 1));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("PlayerBoard", "GameboardPilesBottom"), ResourceType.Required, 1));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("PlayerBoard", "GameboardPilesTop"), ResourceType.Required, 1));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("DeckContainer", "DeckContainerBottom"), ResourceType.Required, 1));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("DeckContainer", "DeckContainerTop"), ResourceType.Required, 1));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("MagicButton", "ButtonMagicUse"), ResourceType.Required, 1));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("UndoButton", "UndoButton"), ResourceType.Required, 1));
			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("HintButton", "HintButton"), ResourceType.Required, 1));

			return new NodeResources(resources);
		}

		public override string GetFeatureSlug()
		{
			// Same string that Attach and GetResourcePaths pass to GetResourceSlug for the modal
			// prefab.
			return "GameVersusModal";
		}
	}
}
