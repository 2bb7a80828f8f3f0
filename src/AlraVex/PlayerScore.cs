using System.Collections.Generic;
using Jalbelio.Base;

namespace AlraVex
{
	/// <summary>
	/// A player's scorer, kept in PlayerManagers.scoreManager.
	/// </summary>
	public interface IPlayerScore
	{
	}

	/// <summary>
	/// Shared by the players of a match: the first player to send a card to its foundation gets
	/// the bonus for it.
	/// </summary>
	public class BonusManager : MHModel
	{
		readonly HashSet<string> sentCards = new HashSet<string>();
		public void Init(List<Player> players)
		{
			sentCards.Clear();
		}

		public bool ClaimFirstSent(Card card)
		{
			return sentCards.Add(card.Suit + "_" + card.Value);
		}
	}

	/// <summary>
	/// One point per card sent to a foundation, one more when the player sent it first, and the
	/// kings bonus when all 52 are home (52 + 52 + 50 = 154 at most).
	/// </summary>
	public class PlayerScore : MHModel, IPlayerScore
	{
		public const int KINGS_BONUS = 50;

		readonly Player player;
		readonly BonusManager bonusManager;

		public PlayerScore(Player player, BonusManager bonusManager)
		{
			this.player = player;
			this.bonusManager = bonusManager;
			player.gameData.board.myBus.AddListener<BoardChannel.AfterCardsReachedDestination>(this, AtCardsReachedDestination);
		}

		void AtCardsReachedDestination(BoardChannel.AfterCardsReachedDestination e)
		{
			if (e.pileTo.pileType != CardPileType.Foundation)
			{
				return;
			}
			PlayerGameData data = player.gameData;
			int oldScore = data.GetPlayerScore();
			foreach (Card card in e.cards)
			{
				data.CardsSent++;
				data.AddPlayerScore(1);
				if (bonusManager.ClaimFirstSent(card))
				{
					data.CardsSentFirst++;
					data.AddPlayerScore(1);
				}
			}
			if (data.CardsSent == 52 && data.KingsBonus == 0)
			{
				data.KingsBonus = KINGS_BONUS;
				data.AddPlayerScore(KINGS_BONUS);
			}
			e.board.myBus.Publish(new BoardChannel.ScoreUpdateEvent(data.GetPlayerScore(), oldScore, player));
		}
	}
}
