/*
 * Plays a player's board automatically. The constructor builds a hint-based strategy from the
 * player's AI helper settings, with move timings chosen by the player's level at that moment, and
 * from the player's hint strategy. While enabled, it listens on the global bus for game start,
 * pause, resume and stop. Start runs the strategy as a single coroutine on the shared mono runner
 * and Stop halts it. Pause and resume act only after a StartGame has been seen. The strategy calls
 * back into the board-operation coroutines here, which record the current state, publish moves or
 * deck resets on the board's bus, and report being stuck. StopGame disables the controller, so
 * later games are ignored until Enable is called again.
 */
using System.Collections;
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Events;
using AlraVex;
using UnityEngine;

namespace AlraVex
{
	public class PlayerAutoController : MHModel
	{
		public enum BoardOpponentState
		{
			MOVE_CARD_TO_PILE,
			MOVE_CARD_TO_FOUNDATION,
			MOVE_CARD_TO_DISCARD,
			TURN_DECK,
			USE_POWERUP,
			STUCK
		}

		/// <summary>
		/// Incremented once per MoveCards call that targets a foundation, whatever the number of
		/// cards in that call.
		/// </summary>
		public int cardsSentToFoundation { get; private set; }

		public bool isEnabled { get; private set; }

		private Player player;
		private SolitaireBoardModel board;
		private IPlayerAutoControllerStrategy strategy;

		public BoardOpponentState state;

		private Dictionary<string, float> animationTimingsMoveCard;
		public bool shouldForceStop;

		/// <summary>
		/// Handle of the running strategy coroutine; null means nothing is running, which keeps at
		/// most one run active.
		/// </summary>
		private Coroutine currentCouroutine;

		private bool isGameStarted;

		/// <summary>
		/// Requires player.gameData.board and player.managers.hintStrategy to be set already, since
		/// both are read here.
		/// </summary>
		public PlayerAutoController(Player player, bool isDefaultEnable = true)
		{
			cardsSentToFoundation = 0;

			this.player = player;
			board = player.gameData.board;
			strategy = new PlayerAutoControllerHintStrategy(this, player.aiHelper.GetMinMaxTimingsHintStrategy(player.GetLevel()), player.managers.hintStrategy, player.aiHelper.GetPlayerMagicCount(), player.aiHelper.GetChancesForScoreDifferenceToUseMagic(), player.aiHelper.GetOperationsCountToUseMagic());

			if (isDefaultEnable)
			{
				Enable();
			}
		}

		/// <summary>
		/// Idempotent: repeated calls do not register listeners twice.
		/// </summary>
		public void Enable()
		{
			if (!isEnabled)
			{
				isEnabled = true;
				AttachListeners();
			}
		}

		public void Disable()
		{
			if (isEnabled)
			{
				isEnabled = false;
				DetachListeners();
			}
		}

		public Player GetPlayer()
		{
			return player;
		}

		private void AttachListeners()
		{
            EventBus.Instance.AddListener<GameChannel.StartGame>(this, AtStartGame);
            EventBus.Instance.AddListener<GameChannel.PauseGame>(this, AtPauseGame);
            EventBus.Instance.AddListener<GameChannel.ResumeGame>(this, AtResumeGame);
            EventBus.Instance.AddListener<GameChannel.StopGame>(this, AtStopGame);
        }

        private void DetachListeners()
		{
            // Removes every listener this object registered on the global bus.
            EventBus.Instance.RemoveAllListeners(this);
        }


		#region GameChannel

		public void AtStartGame(GameChannel.StartGame e)
		{
			isGameStarted = true;
			Start();
		}

		public void AtPauseGame(GameChannel.PauseGame e)
		{
			if (isGameStarted)
			{
				Stop();
			}
		}

		public void AtResumeGame(GameChannel.ResumeGame e)
		{
			if (isGameStarted)
			{
				Start();
			}
		}

		/// <summary>
		/// Any exception is logged rather than thrown back into the event dispatch.
		/// </summary>
		public void AtStopGame(GameChannel.StopGame e)
		{
			try
			{
				Disable();
				Stop();
				isGameStarted = false;
			}
			catch (System.Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		#endregion

		/// <summary>
		/// A second Start while a run is active is ignored.
		/// </summary>
		public void Start()
		{
			if (currentCouroutine != null)
			{
				return;
			}

			// Each Start calls strategy.Start() again, so a resume after a pause begins a fresh
			// strategy run rather than continuing the stopped one.
			currentCouroutine = mono.StartCoroutine(strategy.Start());
		}

		public void Stop()
		{
			if (currentCouroutine == null)
			{
				return;
			}

			mono.StopCoroutine(currentCouroutine);
			currentCouroutine = null;
		}

		public bool HasStrategy()
		{
			return strategy != null;
		}

		#region Board operations

		/// <summary>
		/// Does nothing while disabled. Otherwise it sets the state from the destination pile type
		/// and publishes the move request with the CONTROLLER source.
		/// </summary>
		public IEnumerator MoveCards(List<Card> cards, CardPileModel fromPile, CardPileModel toPile)
		{
			if (!isEnabled)
			{
				yield break;
			}

			switch (toPile.pileType)
			{
				case CardPileType.Deck_Discard:
				case CardPileType.Deck_Draw:
					state = BoardOpponentState.MOVE_CARD_TO_DISCARD;
					break;
				case CardPileType.Foundation:
					state = BoardOpponentState.MOVE_CARD_TO_FOUNDATION;
					cardsSentToFoundation++;
					break;
				default:
					state = BoardOpponentState.MOVE_CARD_TO_PILE;
					break;
			}
			
			board.myBus.Publish(new BoardChannel.MoveCardsFromPileToPile(cards, fromPile, toPile, BoardChannel.MoveCardSource.CONTROLLER));
		}

		/// <summary>
		/// Only a true value is ever forwarded, so this never clears the stuck flag. Once 52
		/// foundation moves have been counted, the player is not marked stuck.
		/// </summary>
		public IEnumerator SetStuck(bool newStuckValue)
		{
			if (!isEnabled)
			{
				yield break;
			}

			if (newStuckValue)
			{
				state = BoardOpponentState.STUCK;
			}

			bool opponentFinishd4k = cardsSentToFoundation == 52;
			if(newStuckValue && !opponentFinishd4k)
				player.gameData.SetStuck(newStuckValue);
		}

		public IEnumerator ResetDeck()
		{
			state = BoardOpponentState.TURN_DECK;
			board.myBus.Publish(new BoardChannel.DeckReset(BoardChannel.MoveCardSource.CONTROLLER));
			yield break;
		}

		/// <summary>
		/// Unlike the moves, this does not check isEnabled. The board replies through the callback,
		/// and only a successful use publishes the chance on the global bus.
		/// </summary>
		public IEnumerator UseMagicAtChance(int chance)
		{
			BoardChannel.AtFinish callback =delegate(bool wasSuccess)
			{
				if(wasSuccess)
					Jalbelio.Events.EventBus.Instance.Publish<BoardChannel.MagicAtChanceActionEvent>(new BoardChannel.MagicAtChanceActionEvent(chance));
				else
				{
					Logger.Info("Ai could not use magic - no cards to reveal?");
				}

			};
			board.myBus.Publish(new BoardChannel.MagicActionEvent(callback));
		    
			yield break;
		}
        
		/// <summary>
		/// If the draw pile has cards, it requests a move of its last card to the discard pile and
		/// turns that card face up. Otherwise it runs ResetDeck and waits for it.
		/// </summary>
		public IEnumerator DrawCard()
		{
			state = BoardOpponentState.MOVE_CARD_TO_DISCARD;
			if (board.pileDraw.cards.Count > 0)
			{
				Card card = board.pileDraw.GetLastCard();
				board.myBus.Publish(new BoardChannel.MoveCardsFromPileToPile(card, board.pileDraw, board.pileDiscard, BoardChannel.MoveCardSource.CONTROLLER));

				card.TurnFaceUp();
			}
			else
			{
				yield return mono.StartCoroutine(ResetDeck());
			}
		}

		#endregion
	}
}
