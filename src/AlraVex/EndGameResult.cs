/*
 * Works out the local player's outcome from a list of players when it is constructed. A draw is
 * tested first, then a win, which is a 4K win when the local player's board exists and CardsSent
 * is exactly 52. Anything else is a loss, which also records how far the local score fell behind
 * the best opponent, and is a 4K loss when any opponent's CardsSent is 52. The getters only read
 * the stored fields, and SetResultForfeit can overwrite the result afterwards.
 */
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.MHResources;
using UnityEngine;

namespace AlraVex
{
	public class EndGameResult : MHModel, IEndGameResult
	{
		protected List<Player> players;
		protected ResultType result;
		protected int lossPointsDifference;
		private Player localPlayer;
		protected bool fullTimeElapsed;

		public EndGameResult()
		{
		}

		public EndGameResult(List<Player> players, bool fullTimeElapsed = false)
		{
			this.players = players;
			// Must run before EstablishGameResult, since every check reads localPlayer; it is null
			// when no player has isLocalPlayer set.
			this.localPlayer = GetLocalUser();
			this.fullTimeElapsed = fullTimeElapsed;
			EstablishGameResult();
		}

		public ResultType GetResult()
		{
			return this.result;
		}

		/// <summary>
		/// Stays 0 unless the result was a loss at construction.
		/// </summary>
		public virtual int GetLossPointDifference()
		{
			return this.lossPointsDifference;
		}

		public List<Player> GetPlayers()
		{
			return this.players;
		}

		public bool GetWasFullTimeElapsed()
		{
			return this.fullTimeElapsed;
		}

		private void EstablishGameResult()
		{
			if (Check_Draw())
			{
				this.result = ResultType.Draw;
			}
			else
			{
				if (Check_Win())
				{
					if (Check_Win_4K())
					{
						this.result = ResultType.Won4K;
					}
					else
					{
						this.result = ResultType.Won;
					}
				}
				else
				{
					// all lose results have lossPoints defined
					this.lossPointsDifference = GetLossPointsDifference();
					if (Check_Lose_4K())
					{
						this.result = ResultType.Lost4K;
					}
					else
					{
						this.result = ResultType.Lost;
					}
				}
			}
		}

		/// <summary>
		/// An opponent with exactly the local score makes a draw, unless another opponent scored
		/// higher.
		/// </summary>
		private bool Check_Draw()
		{
			bool draw = false;
			foreach (Player player in this.players)
			{
				// Any opponent strictly ahead rules out a draw at once, wherever it sits in the
				// list; e.g. local 50 with opponents 50 and 60 gives false.
				if (!player.isLocalPlayer && player.gameData.GetPlayerScore() > this.localPlayer.gameData.GetPlayerScore())
				{
					return false;
				}
				if (!player.isLocalPlayer && player.gameData.GetPlayerScore() == this.localPlayer.gameData.GetPlayerScore())
				{
					draw = true;
				}
			}
			return draw;
		}

		private bool Check_Win()
		{
			// Only scores above 0 can replace the leader, and a tie keeps the earlier player; a
			// tie between the local player and an opponent at the top was already caught by
			// Check_Draw.
			int highestScore = 0;
			Player highestScorePlayer = new Player();
			foreach (Player player in this.players)
			{
				if (player.gameData.GetPlayerScore() > highestScore)
				{
					highestScore = player.gameData.GetPlayerScore();
					highestScorePlayer = player;
				}
			}
			return highestScorePlayer.isLocalPlayer;
		}

		private bool Check_Win_4K()
		{
			if (localPlayer.gameData.board == null)
			{
				return false;
			}
			else if (localPlayer.gameData.CardsSent == 52)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		private bool Check_Lose_4K()
		{
			foreach (Player player in this.players)
			{
				if (!player.isLocalPlayer && player.gameData.CardsSent == 52)
				{
					return true;
				}
			}
			return false;
		}

		private int GetLossPointsDifference()
		{
			// Starting value for the maximum; it stays 0 when there is no opponent.
			int otherPlayerHighest = 0;
			foreach (Player player in this.players)
			{
				if (!player.isLocalPlayer)
				{
					int playerScore = player.gameData.GetPlayerScore();
					if (playerScore > otherPlayerHighest)
					{
						otherPlayerHighest = playerScore;
					}
				}
			}
			// Looked up again through the virtual GetLocalUser rather than the cached localPlayer.
			int localPlayerScore = this.GetLocalUser().gameData.GetPlayerScore();
			// Highest opponent (the winner) minus local score, e.g. 80 and 60 give 20.
			return otherPlayerHighest - localPlayerScore;
		}

		public int GetLocalUserScore()
		{
			return this.localPlayer.gameData.GetPlayerScore();
		}

		public int GetLocalUserCardsSent()
		{
			return this.localPlayer.gameData.CardsSent;
		}

		public virtual Player GetLocalUser()
		{
			if (this.players != null)
			{
				foreach (Player player in this.players)
				{
					if (player.isLocalPlayer)
					{
						return player;
					}
				}
			}
			return null;
		}

		public bool IsAnyWin()
		{
			return (this.GetResult() == ResultType.Won) || (this.GetResult() == ResultType.Won4K);
		}

		public bool IsAnyLose()
		{
			// Abandon and Forfeit are never set by EstablishGameResult; in this class Forfeit only
			// comes from SetResultForfeit.
			return (this.GetResult() == ResultType.Lost)
				|| (this.GetResult() == ResultType.Lost4K)
				|| (this.GetResult() == ResultType.Abandon)
				|| (this.GetResult() == ResultType.Forfeit);
		}

		/// <summary>
		/// Overwrites whatever result was computed but leaves lossPointsDifference as it was.
		/// </summary>
		public void SetResultForfeit()
		{
			result = ResultType.Forfeit;
		}

	}
}
