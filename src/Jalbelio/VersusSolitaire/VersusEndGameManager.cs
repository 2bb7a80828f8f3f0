using System.Collections.Generic;
using AlraVex;
using Jalbelio.Timers;

namespace Jalbelio.VersusSolitaire
{
	/// <summary>
	/// The end of a versus match. When the end manager starts the end-game timer (the first stuck
	/// player), one countdown is handed on its bus to the boards' timers and started; its running
	/// out ends the match.
	/// </summary>
	public class VersusEndGameManager : EndGameManager
	{
		const int END_GAME_TIMER_SECONDS = 180;

		public VersusEndGameManager(List<Player> players) : base(players)
		{
			Player user = players.Find(p => p.isLocalPlayer);
			user.gameData.board.myBus.AddListener<BoardChannel.StartEndGameTimer>(this, AtStartEndGameTimer);
		}

		void AtStartEndGameTimer(BoardChannel.StartEndGameTimer e)
		{
			SmarterTimer timer = new SmarterTimer("EndGameTimer");
			timer.countToSeconds = END_GAME_TIMER_SECONDS;
			bus.Publish(new BoardChannel.StartEndGameTimer(e.player, timer));
			timer.StartCount();
		}
	}
}
