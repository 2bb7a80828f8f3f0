using AlraVex;
using Jalbelio.Events;

namespace Jalbelio.Navigation
{
	/// <summary>
	/// Behind the tournament metas: during a cooldown the cooldown screen opens in the tournament's
	/// place; otherwise the tournament starts, or the one being played goes on, before its tree and
	/// round open.
	/// </summary>
	public class TournamentMetaScreenNode : Node
	{
		TournamentManager tm;

		public TournamentMetaScreenNode()
		{
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, e => tm = e.instance as TournamentManager);
		}

		public override bool IsValid(object args)
		{
			if (tm.GetCooldownSecondsRemained() > 0)
			{
				eventBus.Publish(new NavigationChannel.Open(new MHNavigationChannel.TournamentCooldownScreen()));
				return false;
			}
			return true;
		}

		public override void Attach(MHScreen screen, object args)
		{
			tm.StartTournament();
		}

		public override void Deattach(MHScreen screen, object args)
		{
		}

		public override string GetFeatureSlug()
		{
			return "tournament_meta";
		}
	}
}
