/*
 * Runs the automated player's turn loop. It asks the hint strategy for a move, waits a random
 * time, then performs the move through PlayerAutoController, so play looks paced. Timings come
 * from a dictionary whose six required keys are checked in the constructor. Magic settings (uses
 * left, a score-difference chance table and an operation interval) come in through the same
 * constructor. Periodically the loop may spend one magic use, with a chance that depends on how
 * far the local user's score is ahead of this player. The loop ends through Exit, which pads the
 * run to the configured minimum duration and then reports the player as stuck.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalbelio.Base;
using AlraVex;

using Jalbelio.Events;
using UnityEngine;

namespace AlraVex
{
	public class PlayerAutoControllerHintStrategy : MHModel, IPlayerAutoControllerStrategy
	{
		/// <summary>
		/// Limit on Magic-type hints: with 4, the fourth such hint ends the run as stuck.
		/// </summary>
		public int deckResetMaxCount = 4;

		private PlayerAutoController playerAutoController;

		/// <summary>
		/// Start does not reset this, so the count carries across strategy runs.
		/// </summary>
		public int deckResetTriggeredCount;

		private Dictionary<string, float> minMaxTimings;

		private HintPowerUp.Hint nextHintMove;

		private HintPowerUp.HintStrategy hintStrategy;

		private float timeStarted;

		/// <summary>
		/// Incremented at Start, before each hint fetch, after each executed move and in Exit. The
		/// magic check fires whenever it is a multiple of nrOfOperationsToUseMagic.
		/// </summary>
		private int operationCount;

		private bool isDebug = false;

		private UserManager userManager;

		private int localMagic = 0;

		/// <summary>
		/// Each key is a two-element inclusive range of score differences, and each value is a
		/// percentage chance.
		/// </summary>
		private Dictionary<int[], int> magicChances;

		private int nrOfOperationsToUseMagic;

		/// <summary>
		/// Throws UnityException if any timing key is missing. It also listens for the UserManager
		/// provider, which must have arrived before a magic roll needs userManager.
		/// </summary>
		public PlayerAutoControllerHintStrategy(PlayerAutoController playerAutoController, Dictionary<string, float> minMaxTimings, HintPowerUp.HintStrategy hintStrategy,int magicCount,Dictionary<int[],int> chancesForMagic,int operationsCount)
		{
			this.playerAutoController = playerAutoController;
			this.minMaxTimings = minMaxTimings;
			this.hintStrategy = hintStrategy;
			localMagic = magicCount;
			magicChances = chancesForMagic;
			nrOfOperationsToUseMagic = operationsCount;

			if (!minMaxTimings.ContainsKey("min_move") ||
				!minMaxTimings.ContainsKey("max_move") ||
				!minMaxTimings.ContainsKey("extra_fake_operations") ||
				!minMaxTimings.ContainsKey("min_stuck_seconds") ||
				!minMaxTimings.ContainsKey("min_start")||
			    !minMaxTimings.ContainsKey("max_start"))
			{
				throw new UnityException("minMaxTimings must contain min and max value for random hint");
			}

		    EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<UserManager>>(this, ev =>
			{
				userManager = ev.instance;
			});
		}

		public IEnumerator Start()
		{
			// Start time used by Exit to enforce min_stuck_seconds.
			timeStarted = Time.time;

			operationCount++;

			yield return mono.StartCoroutine(Delay(Random.Range(minMaxTimings["min_start"], minMaxTimings["max_start"])));

			while (true)
			{
				if (playerAutoController.shouldForceStop)
				{
					yield return mono.StartCoroutine(Exit(true));
					yield break;
				}

				// Fetching and performing a hint take two iterations: fetch, wait a move delay,
				// continue, then act. A null hint means no move is available and ends the run as
				// stuck.
				if (nextHintMove == null)
				{
					operationCount++;
					nextHintMove = hintStrategy.getAvailableHint();
					yield return mono.StartCoroutine(Delay(GetRandomMoveTime()));

					if (nextHintMove == null)
					{
						yield return mono.StartCoroutine(Exit(true));
						yield break;
					}
					continue;
				}


				// Example with an interval of 4: Start makes the count 1 and the first fetch makes
				// it 2 (no check). The move makes it 3, the next fetch makes it 4, and then the
				// check runs, so magic is considered every second move.
				if (operationCount % nrOfOperationsToUseMagic == 0)
				{
					if(isDebug)
						Logger.Info("AI operationCount "+operationCount+" ai localMagic = "+ localMagic);
					MagicUsage mc = GetPlayerMagicUsage();
					if (mc.CanUse)
					{
						if(isDebug)
							Logger.Info("AI is using magic ");
						// Decremented before the request completes, so a magic use the board
						// rejects still counts as spent.
						localMagic--;
						yield return mono.StartCoroutine(playerAutoController.UseMagicAtChance(mc.Probability));
					}
					else
					{
						if (isDebug)
							Logger.Info(" AI will not use magic!");
					}
				}

				switch (nextHintMove.GetHintType())
				{
					case HintPowerUp.HintType.Magic:

						// Magic hints are counted against deckResetMaxCount and are answered by
						// drawing a card.
						deckResetTriggeredCount++;
						if (deckResetTriggeredCount >= deckResetMaxCount)
						{
							yield return mono.StartCoroutine(Exit(true));
							yield break;
						}

						if(isDebug)
							Logger.Info("AI deckReset");
						yield return mono.StartCoroutine(playerAutoController.DrawCard());
						break;
					case HintPowerUp.HintType.DrawCard:
						yield return mono.StartCoroutine(playerAutoController.DrawCard());
						break;
					case HintPowerUp.HintType.CardMove:
						// A card move carries only the single card named by the hint.
						var cards = new List<Card>();

					cards.Add(nextHintMove.GetCard());

						yield return mono.StartCoroutine(playerAutoController.MoveCards(cards,nextHintMove.GetSource(),nextHintMove.GetDestination()));
						break;
					case HintPowerUp.HintType.ResetDeck:
						yield return mono.StartCoroutine(playerAutoController.ResetDeck());
						break;
					default:
						Logger.Error("AIHINT got hint type not implemented");
						break;
				}

				// Cleared so the next iteration fetches a fresh hint.
				nextHintMove = null;

				operationCount++;
				yield return mono.StartCoroutine(Delay(GetRandomMoveTime()));
			}
		}

		private IEnumerator Delay(float seconds)
		{
			yield return new WaitForSeconds(seconds);
		}

		/// <summary>
		/// When not force-stopped, it waits a random move time multiplied by extra_fake_operations,
		/// then tops the run up to min_stuck_seconds. For example, a 30-second minimum with 12
		/// seconds elapsed waits 18 more. A forced stop skips both waits.
		/// </summary>
		private IEnumerator Exit(bool withStuck)
		{
			operationCount++;

			if (!playerAutoController.shouldForceStop)
			{
				yield return mono.StartCoroutine(Delay(GetRandomMoveTime() * minMaxTimings["extra_fake_operations"]));

				float timeElapsed = Time.time - timeStarted;
				if (timeElapsed < minMaxTimings["min_stuck_seconds"])
				{
					yield return mono.StartCoroutine(Delay(minMaxTimings["min_stuck_seconds"] - timeElapsed));
				}
			}

			this.Log("AIHINT", "Exit with stuck", withStuck.ToString(),(Time.time - timeStarted)+" seconds ",operationCount+" operations",playerAutoController.cardsSentToFoundation+" cardsSentToFoundation");
			yield return mono.StartCoroutine(playerAutoController.SetStuck(withStuck));
		}

		private float GetRandomMoveTime()
		{
			return Random.Range(minMaxTimings["min_move"], minMaxTimings["max_move"]);
		}


		/// <summary>
		/// With no magic left it returns the default: not usable, probability 0. With ignoreChances
		/// it is usable with no roll. Otherwise the chance comes from the table for the user's
		/// score minus this player's score.
		/// </summary>
		private MagicUsage GetPlayerMagicUsage(bool ignoreChances = false)
		{
			MagicUsage result = new MagicUsage(); 
		    if (localMagic == 0)
		    {
				return result;

		    }
		    if (ignoreChances)
		    {
				result.CanUse = true;
				return result;

		    }
		    Player user = userManager.userPlayer;
			int scoreDiffrence = user.gameData.GetPlayerScore() - playerAutoController.GetPlayer().gameData.GetPlayerScore();
			int chance = GetChanceForScoreDifference(scoreDiffrence);
			// Random.Range on ints excludes 100, so chance of 100 always passes; chance of 0 never does,
			// despite 0 <= 0 being possible.
			bool shouldUseMagic = (Random.Range(0, 100) <= chance) && chance != 0;
		    result.CanUse=shouldUseMagic;
		    result.Probability = chance;
			return result;
		}

		/// <summary>
		/// Gets the chance rate for the score diference from json predefined setup
		/// </summary>
		/// <param name="scoreDiff"></param>
		/// <returns></returns>
		private int GetChanceForScoreDifference(int scoreDiff)
		{
			// A difference covered by no range gives 0. If ranges overlap, the match found last in
			// the dictionary's enumeration wins. For example, ranges [0,50]→20 and [51,200]→60
			// give 60 for a difference of 75.
			int result = 0;
			foreach (int[] scoreRange in magicChances.Keys)
			{
				if (IntIsInRange(scoreDiff, scoreRange[0], scoreRange[1]))
					result = magicChances[scoreRange];

			}
			if(isDebug)
				Logger.Info("AI GetChanceForScoreDifference change "+ result + " for score diff " + scoreDiff);
			return result;
		}

		/// <summary>
		/// Checks a if a given value is inn a range (inclussive)
		/// </summary>
		/// <param name="toCheck"></param>
		/// <param name="bottom"></param>
		/// <param name="top"></param>
		/// <returns></returns>
		private bool IntIsInRange(int toCheck, int bottom, int top)
		{
			return toCheck >= bottom && toCheck <= top;
		}

	}

	/// <summary>
	/// Its default value means magic is not usable, with probability 0.
	/// </summary>
	internal struct MagicUsage
	{
		public bool CanUse { get; set; }
		public int Probability { get; set; }
	}
}
