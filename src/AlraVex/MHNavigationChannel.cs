using static Jalbelio.Navigation.Manager;
using Jalbelio.Events;

namespace AlraVex
{
	/// <summary>
	/// Screen types used as navigation targets; meta screens pass true to the base, concrete
	/// screens pass false.
	/// </summary>
	public class MHNavigationChannel : GameEvent
	{
		// Define new root screen  
		public class ApplicationRoot : RootScreen
		{
			/// <summary>
			/// Passes false to the root screen base.
			/// </summary>
			public ApplicationRoot() : base(false) { } // only ever used once
		}
		// this is the screen type of the screens (metas) that change content in RootScreenContainer container
		public class ApplicationStartMetaScreen : MHScreen
		{
			/// <summary>
			/// Meta screen types differ only by type, selecting which container their content
			/// changes.
			/// </summary>
			public ApplicationStartMetaScreen() : base(true) { }
		}

		// this is the screen type of the screens (metas) that change content in MainCanvasContainerOverlay container
		public class TournamentBeforeMetaScreen : MHScreen
		{
			public TournamentBeforeMetaScreen() : base(true) { }
		}

		// this is the screen type of the screens (metas) that change content in MainCanvasContainerOverlayDarken container
		public class XpromoMetaScreen : MHScreen
		{
			public XpromoMetaScreen() : base(true) { }
		}

		// this is the screen type of the screens (metas) that change content in Container container
		public class TournamentMetaScreen : MHScreen
		{
			public TournamentMetaScreen() : base(true) { }
		}

		// this is the screen type of the screens (metas) that change content in Container container
		public class TournamentAfterMetaScreen : MHScreen
		{
			public TournamentAfterMetaScreen() : base(true) { }
		}

		// this is the screen type of the screens (metas) that change content in Container container
		public class TournamentWinMetaScreen : MHScreen
		{
			public TournamentWinMetaScreen() : base(true) { }
		}

		// this is the screen type of the screens (metas) that change content in Container container
		public class TournamentLoseMetaScreen : MHScreen
		{
			public TournamentLoseMetaScreen() : base(true) { }
		}

		// this is the screen type of the screens (metas) that change content in Container container
		public class MagicShopMetaScreen : MHScreen
		{
			public MagicShopMetaScreen() : base(true) { }
		}

		// this is the screen type of the screens (metas) that change content in Container container
		public class GameStartMetaScreen : MHScreen
		{
			public GameStartMetaScreen() : base(true) { }
		}

		/// <summary>
		/// A meta screen type with the same base setup as the others here.
		/// </summary>
		public class GameEndMetaScreen : MHScreen
		{
			public GameEndMetaScreen() : base(true) { }
		}

		// this is the screen type of the screens (metas) that call the tournament out of sync popup when clicked
		public class TournamentNoTreeMetaScreen : MHScreen
		{
			public TournamentNoTreeMetaScreen() : base(true) { }
		}


		// this is the screen type of the screens (metas) that change content in Container container
		public class MainMenuMetaScreen : MHScreen
		{
			public MainMenuMetaScreen() : base(true) { }
		}

		/// <summary>
		/// Meta screen type for the after-win tournament flow.
		/// </summary>
		public class AfterWinTournamentMetaScreen : MHScreen
		{
			public AfterWinTournamentMetaScreen() : base(true) { }
		}

		/// <summary>
		/// Meta screen type for the after-lose tournament flow.
		/// </summary>
		public class AfterLoseTournamentMetaScreen : MHScreen
		{
			public AfterLoseTournamentMetaScreen() : base(true) { }
		}


		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the tournament screen group
		// This is now deprecated and should no longer be used - it's only here to provide backwards compatibility for now
		public class TournamentRoundScreen : MHScreen
		{
			/// <summary>
			/// Kept for compatibility; new navigation should not target this type.
			/// </summary>
			public TournamentRoundScreen() : base(false) { }
			/// <summary>
			/// The ScreenType overload lets the caller choose the destination container instead of
			/// the default.
			/// </summary>
			public TournamentRoundScreen(ScreenType _screenType) : base(false, _screenType) { }
		}
		

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the tournament group - where the code from the helper are appended 
		public class GameStartScreen : MHScreen
		{
			/// <summary>
			/// Each concrete screen offers a default constructor and one taking a ScreenType for
			/// the destination container.
			/// </summary>
			public GameStartScreen() : base(false) { }
			public GameStartScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		public class GameResultsScreen : MHScreen
		{
			public GameResultsScreen() : base(false) { }
			public GameResultsScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the tournament group - where the code from the helper are appended 
		public class TournamentCooldownScreen : MHScreen
		{
			public TournamentCooldownScreen() : base(false) { }
			public TournamentCooldownScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the tournaments group - where the code from the helper are appended
		public class XpromoScreen : MHScreen
		{
			public XpromoScreen() : base(false) { }
			public XpromoScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the tournament group - where the code from the helper are appended 
		public class TournamentTreeScreen : MHScreen
		{
			public TournamentTreeScreen() : base(false) { }
			public TournamentTreeScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the tournament group - where the code from the helper are appended 
		public class TournamentTreeEndTransitionScreen : MHScreen
		{
			public TournamentTreeEndTransitionScreen() : base(false) { }
			public TournamentTreeEndTransitionScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the tournament group - where the code from the helper are appended 
		public class MagicShopScreen : MHScreen
		{
			public MagicShopScreen() : base(false) { }
			public MagicShopScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the tournament group - where the code from the helper are appended 
		public class NarrowLossShopScreen : MHScreen
		{
			public NarrowLossShopScreen() : base(false) { }
			public NarrowLossShopScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the tournament group - where the code from the helper are appended 
		public class TournamentWinScreen : MHScreen
		{
			public TournamentWinScreen() : base(false) { }
			public TournamentWinScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the tournament group - where the code from the helper are appended 
		public class TournamentWinTransitionScreen : MHScreen
		{
			public TournamentWinTransitionScreen() : base(false) { }
			public TournamentWinTransitionScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the tournament group - where the code from the helper are appended 
		public class LeaderboardWinScreen : MHScreen
		{
			public LeaderboardWinScreen() : base(false) { }
			public LeaderboardWinScreen(ScreenType _screenType) : base(false, _screenType) { }
		}
		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the tournament group - where the code from the helper are appended 
		public class LeaderboardLoseScreen : MHScreen
		{
			public LeaderboardLoseScreen() : base(false) { }
			public LeaderboardLoseScreen(ScreenType _screenType) : base(false, _screenType) { }
		}


		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the main menu group - where the code from the helper are appended 
		public class FacebookExampleScreen : MHScreen
		{
			public FacebookExampleScreen() : base(false) { }
			public FacebookExampleScreen(ScreenType _screenType) : base(false, _screenType) { }
		}
		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the main menu group - where the code from the helper are appended 
		public class MainMenuScreen : MHScreen
		{
			public MainMenuScreen() : base(false) { }
			public MainMenuScreen(ScreenType _screenType) : base(false, _screenType) { }
		}
		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the main menu group - where the code from the helper are appended 
		public class NaggingScreen : MHScreen
		{
			public NaggingScreen() : base(false) { }
			public NaggingScreen(ScreenType _screenType) : base(false, _screenType) { }
		}
		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the main menu group - where the code from the helper are appended 
		public class LeaderboardRewardScreen : MHScreen
		{
			public LeaderboardRewardScreen() : base(false) { }
			public LeaderboardRewardScreen(ScreenType _screenType) : base(false, _screenType) { }
		}
		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the main menu group - where the code from the helper are appended 
		public class RateUsScreen : MHScreen
		{
			public RateUsScreen() : base(false) { }
			public RateUsScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the main menu group - where the code from the helper are appended 
		public class FTUEScreen : MHScreen
		{
			public FTUEScreen() : base(false) { }
			public FTUEScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the main menu group - where the code from the helper are appended 
		public class PracticeGameScreen : MHScreen
		{
			public PracticeGameScreen() : base(false) { }
			public PracticeGameScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the main menu group - where the code from the helper are appended 
		public class AfterPracticeScreen : MHScreen
		{
			public AfterPracticeScreen() : base(false) { }
			public AfterPracticeScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		// these are the actual screens with their corresponding type affecting on the destination containers
		// these are intended for the main menu group - where the code from the helper are appended 
		public class FTUEScreenAfterFTUE : MHScreen
		{
			public FTUEScreenAfterFTUE() : base(false) { }
			public FTUEScreenAfterFTUE(ScreenType _screenType) : base(false, _screenType) { }
		}

		// sub

		public class SplashScreenLoaderScreen : MHScreen
		{
			public SplashScreenLoaderScreen() : base(false) { }
			public SplashScreenLoaderScreen(ScreenType _screenType) : base(false, _screenType) { }
		}
		/// <summary>
		/// Concrete screen with the same two constructors as the others.
		/// </summary>
		public class FourKingsAnimationScreen : MHScreen
		{
			public FourKingsAnimationScreen() : base(false) { }
			public FourKingsAnimationScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		/// <summary>
		/// Concrete screen with the same two constructors as the others.
		/// </summary>
		public class QuestsScreen : MHScreen
		{
			public QuestsScreen() : base(false) { }
			public QuestsScreen(ScreenType _screenType) : base(false, _screenType) { }
		}
		
		/// <summary>
		/// Concrete screen with the same two constructors as the others.
		/// </summary>
		public class DebugModalScreen : MHScreen
		{
			public DebugModalScreen() : base(false) { }
			public DebugModalScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		/// <summary>
		/// Concrete screen with the same two constructors as the others.
		/// </summary>
		public class QuitScreen : MHScreen
		{
			public QuitScreen() : base(false) { }
			public QuitScreen(ScreenType _screenType) : base(false, _screenType) { }
		}
		/// <summary>
		/// Concrete screen with the same two constructors as the others.
		/// </summary>
		public class QuitMenuScreen : MHScreen
		{
			public QuitMenuScreen() : base(false) { }
			public QuitMenuScreen(ScreenType _screenType) : base(false, _screenType) { }
		}
		
	}
}
