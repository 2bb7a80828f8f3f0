using Jalbelio.Events;
using Jalbelio.Modals;
using Jalbelio.Navigation;
using Jalbelio.SinglePlayer;
using UnityEngine.UI;

namespace AlraVex
{
	/// <summary>
	/// The cooldown after a lost tournament: the time left, and Play now, which spends a tournament
	/// without cooldown. Once the cooldown is over or skipped the tournament goes on; the back key
	/// leaves.
	/// </summary>
	public class TournamentCooldownVM : ModalListener
	{
		public Text timeText;
		public Button playNowButton;

		TournamentManager tm;

		public override void AtModalAttach(ModalChannel.AtModalAttach e)
		{
			base.AtModalAttach(e);
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, ev => tm = ev.instance as TournamentManager);
			playNowButton.onClick.AddListener(() =>
			{
				if (tm.SkipCooldown())
				{
					GoOn();
				}
			});
			InvokeRepeating("UpdateTime", 0f, 1f);
		}

		void UpdateTime()
		{
			int left = tm.GetCooldownSecondsRemained();
			timeText.text = SinglePlayerStatsManager.SecondsToNiceTime(left);
			if (left == 0)
			{
				GoOn();
			}
		}

		void GoOn()
		{
			CancelInvoke();
			playNowButton.interactable = false;
			eventBus.Publish(new NavigationChannel.Continue(new MHNavigationChannel.TournamentMetaScreen()));
			myModalView.Finish();
		}

		public override void AtModalClickClose(ModalChannel.AtModalTouchClose e)
		{
			CancelInvoke();
			myModalView.Finish();
		}
	}
}
