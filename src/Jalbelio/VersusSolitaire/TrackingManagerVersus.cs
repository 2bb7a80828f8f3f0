using System.Collections.Generic;
using AlraVex;
using Jalbelio.Events;

namespace Jalbelio.VersusSolitaire
{
	/// <summary>
	/// Versus analytics: a versus match starts with GameVersusChannel.StartGame, tracked as a game
	/// start on the user's board, and its games are labelled "Versus" instead of a tournament round.
	/// </summary>
	public class TrackingManagerVersus : TrackingManager
	{
		protected override void AttachListeners()
		{
			base.AttachListeners();
			EventBus.Instance.AddListener<GameVersusChannel.StartGame>(this, AtStartVersusGame);
		}

		protected void AtStartVersusGame(GameVersusChannel.StartGame e)
		{
			AtStartGame(new GameChannel.StartGame(new List<Player> { e.player1, e.player2 }, e.player1.gameData.board.myBus, null));
		}

		protected override string GetTournamentTrackingLabel(int customRoundNumber = 0)
		{
			return "Versus";
		}
	}
}
