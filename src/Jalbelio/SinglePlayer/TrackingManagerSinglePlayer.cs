/*
 * Turns single-player game, navigation and settings events into three-string LogEvent calls. It
 * extends TrackingManager: AttachListeners subscribes handlers on the global EventBus, and
 * AddBoardListeners adds auto-win listeners on the board bus when one exists. Several handlers use
 * whether solitaireBoardBus is null to choose a win or a lose label. The round-end handler logs
 * one entry for each score bonus earned.
 */
using Jalbelio.Events;
using UnityEngine;
using SplashScreenLoaderChannel = MHSplashScreenLoader.MHSplashScreenLoaderChannel;

namespace Jalbelio.SinglePlayer
{
	public class TrackingManagerSinglePlayer:TrackingManager
	{
		/// <summary>
		/// Handlers that are not defined in this class come from TrackingManager; the overridden
		/// navigation and round-end handlers below call the base version first.
		/// </summary>
		protected override void AttachListeners()
		{
			EventBus.Instance.AddListener<GameChannel.StartGame>(this,AtStartGame);
			EventBus.Instance.AddListener<GameChannel.StopGame>(this,AtStopGame);
			EventBus.Instance.AddListener<TournamentChannel.TournamentStarted>(this,AtTournamentStarted);
			EventBus.Instance.AddListener<TournamentChannel.TournamentEnded>(this,AtTournamentEnded);	
			EventBus.Instance.AddListener<NavigationChannelTournament.TournamentRoundStart>(this,AtTournamentRoundStart);				
			EventBus.Instance.AddListener<NavigationChannelTournament.TournamentRoundEnd>(this,AtTournamentRoundEnd);	
			EventBus.Instance.AddListener<FacebookChannel.SessionStart>(this,AtSessionStart);
			EventBus.Instance.AddListener<XPromoChannel.LogEvent>(this,AtXpromoLogEvent);
			EventBus.Instance.AddListener<NavigationChannelTournament.FirstAppOpenTracking>(this,AtFirstAppOpened);
			EventBus.Instance.AddListener<VolumeEventChannel.SoundButtonOpened>(this,AtSoundButtonOpened);
			EventBus.Instance.AddListener<VolumeEventChannel.SoundButtonPressed>(this,AtSoundButtonPressed);
			EventBus.Instance.AddListener<TournamentChannel.TournamentOriginChanged>(this,AtTournamentOriginChanged);
			EventBus.Instance.AddListener<SplashScreenLoaderChannel.SplashScreenLoaderFinished>(this,AtSplashScreenFinished);
			EventBus.Instance.AddListener<BreadcrumbsChannel.LogEvent>(this,AtBreadcrumbsEvent);
			EventBus.Instance.AddListener<Navigation.NavigationChannel.AutoOpen>(this,AtAutoOpenNode);
			EventBus.Instance.AddListener<Navigation.NavigationChannel.AutoClose>(this,AtAutoCloseNode);
			EventBus.Instance.AddListener<MenuBarChannel.OpenNewGameContextMenu>(this,AtOpenNewGameContextMenu);
			EventBus.Instance.AddListener<GameChannel.NewGameSinglePlayerPressed>(this,AtNewGameSinglePlayerPressed);			
			EventBus.Instance.AddListener<GameChannel.NewHighscoreTime>(this,AtNewHighscoreTime);
			EventBus.Instance.AddListener<GameChannel.NewHighscoreScore>(this,AtNewHighscoreScore);
			EventBus.Instance.AddListener<GameChannel.ClickOverlayNewGameContextMenu>(this,AtClickOverlayNewGameContextMenu);
			EventBus.Instance.AddListener<NavigationChannelTournament.RateUsTracking>(this,AtRateUsTrackingEvent);
			EventBus.Instance.AddListener<ApplicationChannel.ApplicationPaused>(this,AtApplicationPaused);
		}

		protected override void AddBoardListeners()
		{
			base.AddBoardListeners();
			// When there is no board bus, the board-specific listeners are not added.
			if(solitaireBoardBus != null)
			{
				solitaireBoardBus.AddListener<BoardChannel.CheckFaceDownCards>(this,AtCheckFaceDownCards);
				solitaireBoardBus.AddListener<BoardChannel.AutoWin>(this,AtAutoWin);
			}
		}
		
		protected void AtCheckFaceDownCards(BoardChannel.CheckFaceDownCards e)
		{
			// Auto-win is logged as available only once the board reports no face-down cards.
			if(!e.hasFaceDownCards)
			{
				LogEvent("Game","Auto-win","Available");
			}
		}
		
		protected void AtAutoWin(BoardChannel.AutoWin e)
		{
			LogEvent("Game","Auto-win","Active");
		}

		/// <summary>
		/// Ignores customRoundNumber and returns the same label for every round.
		/// </summary>
		protected override string GetTournamentTrackingLabel(int customRoundNumber = 0)
		{
			return "Single player";
		}

		protected override void AtAutoOpenNode(Navigation.NavigationChannel.AutoOpen ev)
		{
			base.AtAutoOpenNode(ev);
		
			// Screens are matched by simple type name rather than by type identity, so a
			// same-named class in another namespace would match too.
			if(ev.screen.GetType().Name == typeof(SinglePlayerNavigationChannel.SettingsScreen).Name)
			{
				LogEvent("Settings","Settings","Open");
			}

			if(ev.screen.GetType().Name == typeof(SinglePlayerNavigationChannel.ScoreRulesScreen).Name)
			{
				LogEvent("Settings","Score rules","Open");
			}
		
			if(ev.screen.GetType().Name == typeof(SinglePlayerNavigationChannel.StatisticsScreen).Name)
			{
				LogEvent("Settings","Statistics","Open");
			}
		}

		protected override void AtAutoCloseNode(Navigation.NavigationChannel.AutoClose ev)
		{
			base.AtAutoCloseNode(ev);
		
			// Close events identify the screen through ev.sender, while open events use ev.screen.
			if(ev.sender.GetType().Name == typeof(SinglePlayerNavigationChannel.SettingsScreen).Name)
			{
				LogEvent("Settings","Settings","Close");
			}
		
			if(ev.sender.GetType().Name == typeof(SinglePlayerNavigationChannel.ScoreRulesScreen).Name)
			{
				LogEvent("Settings","Score rules","Close");
			}
		
			if(ev.sender.GetType().Name == typeof(SinglePlayerNavigationChannel.StatisticsScreen).Name)
			{
				LogEvent("Settings","Statistics","Close");
			}
		}

		protected void AtOpenNewGameContextMenu(MenuBarChannel.OpenNewGameContextMenu ev)
		{
			// A null solitaireBoardBus selects the win label and a present one selects the lose
			// label; the same mapping is used when a new game is pressed.
			if(solitaireBoardBus == null)
			{
				LogEvent("Settings","New game","Open win");
			}else
			{
				LogEvent("Settings","New game","Open lose");
			}
		}

		protected void AtNewGameSinglePlayerPressed(GameChannel.NewGameSinglePlayerPressed ev)
		{
			// Two tests give four labels: the bus picks lose or win, and isRedeal picks Redeal or
			// New deal. For example, no bus with isRedeal false logs "New deal win".
			if(solitaireBoardBus != null)
			{
				if(ev.isRedeal)
				{
					LogEvent("Settings","New game","Redeal lose");
				}else
				{
					LogEvent("Settings","New game","New deal lose");				
				}
			}else
			{
				if(ev.isRedeal)
				{
					LogEvent("Settings","New game","Redeal win");
				}else
				{
					LogEvent("Settings","New game","New deal win");				
				}				
			}
		}

		protected void AtNewHighscoreScore(GameChannel.NewHighscoreScore ev)
		{
			LogEvent("Game","Bonus","New best score");
		}

		protected void AtNewHighscoreTime(GameChannel.NewHighscoreTime ev)
		{
			LogEvent("Game","Bonus","New best time");
		}

		protected override void AtTournamentRoundEnd(NavigationChannelTournament.TournamentRoundEnd e)
		{
			base.AtTournamentRoundEnd(e);

			// Expects gameResult to be an EndGameResultSinglePlayer; with any other type the
			// as-cast yields null and GetScoreData cannot be called.
			EndGameResultSinglePlayer endGameResult = e.gameResult as EndGameResultSinglePlayer;
			var scoreData = endGameResult.GetScoreData();
			
			// Losses log no bonuses. On a win each check below adds at most one event, so zero to
			// four bonus events are logged.
			if(endGameResult.IsAnyLose()){return;}


			if(scoreData.scoreCards != PlayerScoreSinglePlayer.GetMaxTotalScoreCards())
			{
				LogEvent("Game","Bonus","Move foundation");
			}
				
			if(scoreData.scoreUndoBonus > 0)
			{
				LogEvent("Game","Bonus","No undo");
			}
				
			if(scoreData.scoreWrongBonus > 0)
			{
				LogEvent("Game","Bonus","No mistakes");
			}
				
			if(scoreData.scoreTimeBonus > 0)
			{
				LogEvent("Game","Bonus","Timer");
			}
		}

		protected void AtClickOverlayNewGameContextMenu(GameChannel.ClickOverlayNewGameContextMenu ev)
		{
			// The overlay click always logs the lose label, without the bus check used when the
			// menu opens.
			LogEvent("Settings","New game","Close lose");
		}
	}
}
