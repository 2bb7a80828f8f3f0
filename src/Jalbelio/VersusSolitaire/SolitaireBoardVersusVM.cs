using System.Collections;
using AlraVex;

namespace Jalbelio.VersusSolitaire
{
	/// <summary>
	/// A board of the versus match (the PlayerBoard/SolitaireBoard prefab): the user's on the Bottom
	/// side prefabs, the other player's on the Top ones; both take input. Init puts on it, besides the
	/// deal and the power-ups, the end-game countdown, the pause button and the relative-score bar.
	/// </summary>
	public class SolitaireBoardVersusVM : SolitaireBoardKlondikeVM
	{
		public VersusTournament tournamentModel;

		protected override string side
		{
			get { return model.player.isLocalPlayer ? "Bottom" : "Top"; }
		}

		public IEnumerator Init(bool isBottom)
		{
			SolitaireBoardModel board = model;
			Init(board);
			// Floating scores of a board that is not the user's start at an opponent view's
			// foundations, which this board does not keep.
			scoringAnimations.enabled = isBottom;
			string place = isBottom ? "Bottom" : "Top";
			Attach("EndGameTimer", "EndGameTimer" + place, "slot_end_game_timer", go => go.GetComponent<VersusEndGameTimer>().AttachToBoard(board.endGameManagerBus, board.player));
			Attach("ScoreProgressBar", "ScoreProgressBar" + place, "slot_score_progress", go => go.GetComponent<ScoreProgressBarVM>().AttachToBoard(board));
			Attach("PauseModal", "PauseButton", "slot_pause", go => go.GetComponent<PauseButtonBoardVM>().Init());
			yield return null;
		}
	}
}
