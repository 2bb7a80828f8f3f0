using DG.Tweening;
using Jalbelio.Events;
using Jalbelio.Modals;
using Jalbelio.Navigation;
using UnityEngine.UI;

namespace AlraVex
{
	/// <summary>
	/// The tournament tree: the round to play, its opponent, the user and the players online; Play
	/// goes on to the round and the back key asks whether to quit. As the end transition it shows the
	/// won tournament and closes by itself.
	/// </summary>
	public class TournamentTreeVM : ModalListener
	{
		public const float END_TRANSITION_SECONDS = 2f;

		public Text roundText;
		public PlayerPanel userPanel;
		public PlayerPanel opponentPanel;
		public OnlineUsersManager onlineUsers;
		public Button playButton;
		public bool endTransition;

		public override void AtModalAttach(ModalChannel.AtModalAttach e)
		{
			base.AtModalAttach(e);
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, ev =>
			{
				Tournament tournament = ((TournamentManager)ev.instance).GetRoundModel();
				roundText.text = Language.Get(tournament.IsFinishedWithFinalePlayed() ? "TOURNAMENT_WON" : "TOURNAMENT_ROUND",
					new System.Collections.Generic.Dictionary<string, string> { { "round", tournament.GetRoundNumber().ToString() } });
				userPanel.AttachModel(tournament.GetUser());
				opponentPanel.AttachModel(tournament.GetOpponent());
			});
			onlineUsers.Init();
			onlineUsers.GetComponent<Text>().text = onlineUsers.GetOnlineUsers().ToString();
			playButton.gameObject.SetActive(!endTransition);
			playButton.onClick.AddListener(myModalView.Finish);
		}

		public override void AtModalInAnimationFinished(ModalChannel.AtModalInAnimationFinished e)
		{
			if (endTransition)
			{
				DOTween.Sequence().AppendInterval(END_TRANSITION_SECONDS).AppendCallback(myModalView.Finish);
			}
		}

		public override void AtModalClickClose(ModalChannel.AtModalTouchClose e)
		{
			eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.QuitMenuScreen(Manager.ScreenType.Modal)));
		}
	}
}
