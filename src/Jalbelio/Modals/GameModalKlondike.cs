using Jalbelio.Events;
using Jalbelio.Navigation;

namespace Jalbelio.Modals
{
	/// <summary>
	/// The round's modal: the back key (or a close) opens the quit screen.
	/// </summary>
	public class GameModalKlondike : ModalListener
	{
		public override void AtModalClickClose(ModalChannel.AtModalTouchClose e)
		{
			eventBus.Publish(new NavigationChannel.Open(new AlraVex.MHNavigationChannel.QuitScreen(Manager.ScreenType.Modal)));
		}
	}
}
