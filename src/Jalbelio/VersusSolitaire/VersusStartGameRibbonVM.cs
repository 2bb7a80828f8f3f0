using Jalbelio.Events;
using Jalbelio.Modals;
using UnityEngine.UI;

namespace Jalbelio.VersusSolitaire
{
	/// <summary>
	/// The ribbon over the versus match (StartGameModal/VersusStartGameModal), with a ready button
	/// for each player. Before the match, both confirming makes the players ready; as the pause
	/// dialog (isStartGame false) it pauses the game, and both confirming resumes it.
	/// </summary>
	public class VersusStartGameRibbonVM : ModalListener
	{
		public bool isStartGame = true;
		public Button readyBottom;
		public Button readyTop;
		int confirmed;

		public override void AtModalAttach(ModalChannel.AtModalAttach e)
		{
			base.AtModalAttach(e);
			readyBottom.onClick.AddListener(() => Confirm(readyBottom));
			readyTop.onClick.AddListener(() => Confirm(readyTop));
			if (!isStartGame)
			{
				eventBus.Publish(new GameChannel.PauseGame());
			}
		}

		void Confirm(Button ready)
		{
			ready.interactable = false;
			if (++confirmed < 2)
			{
				return;
			}
			if (isStartGame)
			{
				eventBus.Publish(new GameVersusChannel.PlayersReady());
			}
			else
			{
				eventBus.Publish(new GameChannel.ResumeGame());
			}
			myModalView.Finish();
		}
	}
}
