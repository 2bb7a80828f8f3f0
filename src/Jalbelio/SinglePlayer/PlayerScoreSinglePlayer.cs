using AlraVex;
using Jalbelio.Base;
using Jalbelio.Events;
using UnityEngine;

namespace Jalbelio.SinglePlayer
{
	/// <summary>
	/// The points of a single-player game: the cards, then the bonuses of a finished board.
	/// </summary>
	public class PlayerScoreSinglePlayerData
	{
		public int scoreCards;
		public int scoreTimeBonus;
		public int scoreUndoBonus;
		public int scoreWrongBonus;

		public int GetTotalScore()
		{
			return scoreCards + scoreTimeBonus + scoreUndoBonus + scoreWrongBonus;
		}
	}

	/// <summary>
	/// Single-player scoring: 10 points for each card sent to a foundation and 15 off for each card
	/// taken back from one. A finished board adds a point for each second under ten minutes, 100
	/// when no undo was used and 100 when no move failed.
	/// </summary>
	public class PlayerScoreSinglePlayer : MHModel, IPlayerScore
	{
		public const int CARD_POINTS = 10;
		public const int CARD_BACK_POINTS = 15;
		public const int TIME_BONUS_SECONDS = 600;
		public const int NO_UNDO_BONUS = 100;
		public const int NO_WRONG_BONUS = 100;

		public PlayerScoreSinglePlayerData scores = new PlayerScoreSinglePlayerData();

		readonly Player player;
		bool undoUsed;
		bool moveFailed;

		public PlayerScoreSinglePlayer(Player player)
		{
			this.player = player;
			IEventBus bus = player.gameData.board.myBus;
			bus.AddListener<BoardChannel.AfterCardsReachedDestination>(this, AtCardsReachedDestination);
			bus.AddListener<BoardChannel.UndoActionEventValid>(this, e => undoUsed = true);
			bus.AddListener<BoardChannel.MoveCardFailed>(this, e => moveFailed = true);
		}

		/// <summary>
		/// The card points of a board won without taking a card back.
		/// </summary>
		public static int GetMaxTotalScoreCards()
		{
			return 52 * CARD_POINTS;
		}

		void AtCardsReachedDestination(BoardChannel.AfterCardsReachedDestination e)
		{
			bool sent = e.pileTo.pileType == CardPileType.Foundation;
			if (sent == (e.pileFrom.pileType == CardPileType.Foundation))
			{
				return;
			}
			int oldScore = scores.GetTotalScore();
			player.gameData.CardsSent += sent ? e.cards.Count : -e.cards.Count;
			scores.scoreCards += sent ? e.cards.Count * CARD_POINTS : -e.cards.Count * CARD_BACK_POINTS;
			player.gameData.SetPlayerScore(scores.GetTotalScore());
			e.board.myBus.Publish(new BoardChannel.ScoreUpdateEvent(scores.GetTotalScore(), oldScore, player));
		}

		/// <summary>
		/// The bonuses of the finished board, played in that many seconds.
		/// </summary>
		public void AddBonuses(int secondsPlayed)
		{
			scores.scoreTimeBonus = Mathf.Max(0, TIME_BONUS_SECONDS - secondsPlayed);
			scores.scoreUndoBonus = undoUsed ? 0 : NO_UNDO_BONUS;
			scores.scoreWrongBonus = moveFailed ? 0 : NO_WRONG_BONUS;
			player.gameData.SetPlayerScore(scores.GetTotalScore());
		}
	}
}
