using static Jalbelio.Navigation.Manager;
using Jalbelio.Events;

namespace Jalbelio.VersusSolitaire
{
	/// <summary>
	/// The screens of the versus match's ribbons: pre-game, pause and post-game.
	/// </summary>
	public class VersusNavigationChannel : GameEvent
	{
		public class PreGameRibbonScreen : MHScreen
		{
			public PreGameRibbonScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		public class VersusPauseModalScreen : MHScreen
		{
			public VersusPauseModalScreen(ScreenType _screenType) : base(false, _screenType) { }
		}

		public class PostGameRibbonScreen : MHScreen
		{
			public PostGameRibbonScreen() : base(false, ScreenType.Modal) { }
		}
	}
}
