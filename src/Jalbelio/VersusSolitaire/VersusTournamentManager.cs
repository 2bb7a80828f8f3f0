using System.Collections.Generic;
using AlraVex;
using Jalbelio.Events;
using Jalbelio.Navigation;
using static Jalbelio.VersusSolitaire.VersusNavigationChannel;

namespace Jalbelio.VersusSolitaire
{
	/// <summary>
	/// A tournament of versus matches: each round the user (bottom board) plays the round's
	/// opponent (top board), both dealt from the round's shuffle.
	/// </summary>
	public class VersusTournament : Tournament
	{
		/// <summary>
		/// The players of the round to play, each with a fresh game: the user first.
		/// </summary>
		public List<Player> players = new List<Player>();

		public VersusTournament(Player user, List<Player> opponents) : base(TournamentType.TOURNAMENT, user, opponents)
		{
		}
	}

	/// <summary>
	/// The tournament manager of the versus build: its tournaments are versus tournaments, and once
	/// the navigation takes nodes (at its first Open) it registers the versus match for the round
	/// screen and the nodes of its ribbons.
	/// </summary>
	public class VersusTournamentManager : TournamentManager
	{
		public VersusTournamentManager()
		{
			eventBus.AddListener<NavigationChannel.Open>(this, RegisterNodes);
			eventBus.AddListener<GameVersusChannel.StartGame>(this, e =>
			{
				if (IsInTournamentRound())
				{
					eventBus.Publish(new NavigationChannelTournament.TournamentRoundStart());
				}
			});
		}

		public VersusTournament versusTournament
		{
			get { return currentTournament as VersusTournament; }
		}

		public VersusTournament GetTournamentModel()
		{
			return versusTournament;
		}

		public ShuffleModel GetShuffleModel()
		{
			return versusTournament.GetShuffleModel();
		}

		/// <summary>
		/// Starts a tournament unless one is being played, and readies the players of its next round.
		/// </summary>
		public override void StartTournament()
		{
			base.StartTournament();
			versusTournament.players = versusTournament.GetRoundPlayers();
		}

		protected override Tournament NewTournament(List<Player> opponents)
		{
			return new VersusTournament(GetLocalPlayer(), opponents);
		}

		void RegisterNodes(NavigationChannel.Open e)
		{
			eventBus.RemoveListener<NavigationChannel.Open>(this, RegisterNodes);
			eventBus.Publish(new StickyChannel.RegisterNode(typeof(MHNavigationChannel.TournamentRoundScreen).Name, new GameVersusNode()));
			eventBus.Publish(new StickyChannel.RegisterNode(typeof(PreGameRibbonScreen).Name, new PreGameRibbonNode()));
			eventBus.Publish(new StickyChannel.RegisterNode(typeof(VersusPauseModalScreen).Name, new VersusPauseModalNode()));
			eventBus.Publish(new StickyChannel.RegisterNode(typeof(PostGameRibbonScreen).Name, new PostGameRibbonNode()));
		}
	}
}
