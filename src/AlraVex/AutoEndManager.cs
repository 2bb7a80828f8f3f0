/*
 * Sends cards to their suit's foundation pile on its own. Board events (cards reaching a
 * destination, a card turning face up) and game start/resume each ask GetAutoEndMove for one card
 * that is face up, not in transit, accepted by the board's card rules and not already picked. A
 * found move is published on the board bus by DoAutoEndMove. Enable/Disable attach and detach
 * every listener on both buses. Pause and resume only flip isEnabled while a game is started, so
 * the listeners stay attached and TryDoAutoEndMove does nothing in between. lastSentCards keeps a
 * card from being picked twice while its move is being published.
 */
using Jalbelio.Base;
using Jalbelio.VersusSolitaire;
using Jalbelio.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine; 
using DG.Tweening.Core;
using DG.Tweening;

namespace AlraVex
{		
	public class AutoEndManager : MHModel
	{
		protected Player player;
		protected SolitaireBoardModel board;
		/// <summary>
		/// Set by either start event and cleared only in AtBeforeStopGame. It gates pause/resume
		/// and card-turn handling.
		/// </summary>
		protected bool isGameStarted = false;
		public bool debug;

		public bool touchDisable;

		/// <summary>
		/// Caches the player's board for the listeners. With isDefaultEnable false, nothing is
		/// heard until Enable is called.
		/// </summary>
		public AutoEndManager(Player player, bool isDefaultEnable = true)
		{
			this.player = player;
			board = player.gameData.board;
			triggerCount = 0;
			if(isDefaultEnable)
				Enable();
		}

		public bool isEnabled {get; private set; }
		public int triggerCount { get; private set; }

		/// <summary>
		/// The isEnabled guard keeps repeated calls from registering the same handlers twice.
		/// </summary>
		public void Enable() 
		{
			if(!isEnabled)
			{
				isEnabled = true;
				AttachListeners();
			}
		}
		public void Disable()
		{
			// A pause during a started game clears the flag with the listeners still attached.
			if(isEnabled || isGameStarted)
			{
				isEnabled = false;
				DetachListeners();
			}
		}

		private void AttachListeners( ) 
		{	
			board.myBus.AddListener<BoardChannel.AfterCardsReachedDestination> (this, AtCardsReachedDestination);
			board.myBus.AddListener<BoardChannel.AfterCardTurnFace>(this, AtAfterCardTurnFace);

			EventBus.Instance.AddListener<GameChannel.StartGame> (this, AtStartGame);
			EventBus.Instance.AddListener<Jalbelio.VersusSolitaire.GameVersusChannel.StartGame> (this, AtStartGameVersus);

			EventBus.Instance.AddListener<GameChannel.PauseGame> (this, AtPauseGame);
			EventBus.Instance.AddListener<GameChannel.ResumeGame> (this, AtResumeGame);

			EventBus.Instance.AddListener<GameChannel.BeforeStopGame>(this, AtBeforeStopGame);
				
		}
		/// <summary>
		/// Removes every handler this object registered on the board bus and on the global
		/// EventBus, not only the ones added in AttachListeners.
		/// </summary>
		private void DetachListeners() 
		{
			board.myBus.RemoveAllListeners(this);

			EventBus.Instance.RemoveAllListeners(this);
		}


		public void AtStartGame(GameChannel.StartGame e)
		{
			isGameStarted = true;
			if(isEnabled)
				TryDoAutoEndMove();
		}

		public void AtStartGameVersus(Jalbelio.VersusSolitaire.GameVersusChannel.StartGame e)
		{
			isGameStarted = true;
			if(isEnabled)
				TryDoAutoEndMove();
		}
		/// <summary>
		/// Only the flag changes: the handlers stay registered but TryDoAutoEndMove returns early
		/// until resume.
		/// </summary>
		public void AtPauseGame(GameChannel.PauseGame e)
		{
			if(isGameStarted)
				isEnabled = false;
		}

		/// <summary>
		/// Resuming checks the board at once, since cards may have become playable during the
		/// pause.
		/// </summary>
		public void AtResumeGame(GameChannel.ResumeGame e)
		{
			if(isGameStarted)
			{
				isEnabled = true;
				TryDoAutoEndMove();
			}
		}

		/// <summary>
		/// Clears isGameStarted after Disable, so Disable still detaches listeners left attached by
		/// a pause.
		/// </summary>
		public void AtBeforeStopGame(GameChannel.BeforeStopGame e)
		{
            try
            {
                Disable();

	            isGameStarted = false;
            }
            catch (Exception exp)
            {
                Debug.LogException(exp);
            }
		}

		
		/// <summary>
		/// Offers the last card in e.cards as the first candidate, so the list must hold at least
		/// one card. Unlike the card-turn handler, it does not check isGameStarted. Only isEnabled
		/// applies here.
		/// </summary>
		public void AtCardsReachedDestination(BoardChannel.AfterCardsReachedDestination e)
		{
			TryDoAutoEndMove(e.cards[e.cards.Count - 1]);
		}

		/// <summary>
		/// Moving, draw-deck and foundation piles are ignored. A card that is face down or still
		/// animating is ignored too.
		/// </summary>
		public void AtAfterCardTurnFace(BoardChannel.AfterCardTurnFace e)
		{
			if(!isGameStarted)
				return;
			
			// OBS: when pile is moving while AFFirst
			if((e.pile.pileType == CardPileType.Moving) || 
				(e.pile.pileType == CardPileType.Deck_Draw) || 
				(e.pile.pileType == CardPileType.Foundation))
				return;
				
			
			if(e.card.IsFaceDown())
				return;

			if(e.card.hasViewInTransit)
				return;
			
			// When the turned card is the top of its pile, it is tried first. Otherwise the whole
			// board is scanned.
			if(e.pile.GetLastCard() == e.card)
				TryDoAutoEndMove(e.card);
			else
				TryDoAutoEndMove();
			
		}

		/// <summary>
		/// Makes at most one move per call. The completion callback passed to DoAutoEndMove is
		/// empty, so nothing runs when the animation ends.
		/// </summary>
		public void TryDoAutoEndMove(Card specificCard = null)
		{
			if(!isEnabled)
				return;
			
			AutoEndMove autoEndMove = GetAutoEndMove(specificCard);
			
			if(autoEndMove != null)
			{            
				DoAutoEndMove(autoEndMove, (wasSuccess) => {
				});
			}
		}
		
		protected List<Card> lastSentCards = new List<Card>(10);
		/// <summary>
		/// Checks specificCard first, then the discard top, then each tableau top in column order,
		/// and returns the first card that passes. Example: discard empty, column 0's top is face
		/// down, column 2's top fits its foundation: the move comes from column 2 and later columns
		/// are not looked at. Returns null when no card qualifies.
		/// </summary>
		AutoEndMove GetAutoEndMove(Card specificCard)
		{
			
			Card card;
			CardPileModel origin, dest;
			
			if(specificCard != null)
			{
				// The specific card's pile is looked up in the board's card-to-pile map rather
				// than taken from the event.
				origin = board.cardModelToPileModel[specificCard];
				dest = board.pileFoundations[specificCard.Suit];
				
				if(specificCard.IsFaceUp() && !specificCard.hasViewInTransit && 
				   board.cardRules.CanAddCards(specificCard, dest) && 
				   !lastSentCards.Contains(specificCard))
				{
					// Recorded before the move is returned, so a nested call made while the move
					// is being published cannot pick the same card again.
					lastSentCards.Add(specificCard);
					if(debug)
						this.Log<string>("AEND", "send " + specificCard.ToString() + " from specificCard to foundation");
					
					return new AutoEndMove(specificCard, origin, dest);
				}
				else
				{
					if(debug)
						this.Log<string>("AEND", "refused " + specificCard.ToString() + " from specificCard to foundation " + 
					                 specificCard.IsFaceUp() + specificCard.hasViewInTransit + 
					                 board.cardRules.CanAddCards(specificCard, dest) + 
					                 lastSentCards.Contains(specificCard));
				}
			}
			
			// discards
			if(board.pileDiscard.GetCardsCount() > 0)
			{
				card = board.pileDiscard.GetLastCard();
				origin = board.pileDiscard;
				dest = board.pileFoundations[card.Suit];
				if(card.IsFaceUp() && !card.hasViewInTransit && 
				   board.cardRules.CanAddCards(card, dest)  && 
				   !lastSentCards.Contains(card))
				{
					lastSentCards.Add(card);
					if(debug)
						this.Log<string>("AEND", "send " + card + " from discard to foundation");
					
					return new AutoEndMove(card, origin, dest);
				}
			}

			// piles
			for (int pileColumn = 0; pileColumn < board.pilesTableau.Length; ++pileColumn)
			{
				origin = board.pilesTableau[pileColumn];
				if(origin.GetCardsCount() <= 0)
					continue;
				
				card = origin.GetLastCard();
				dest = board.pileFoundations[card.Suit];
				
				if(card.IsFaceUp() && !card.hasViewInTransit && 
				   board.cardRules.CanAddCards(card, dest) && 
				   !lastSentCards.Contains(card))
				{
					lastSentCards.Add(card);
					if(debug)
						this.Log<string>("AEND", "send " + card + " from pile to foundation");
					
					return new AutoEndMove(card, origin, dest);
				}
			}	
			return null;
		}

		
		/// <summary>
		/// triggerCount goes up once per published move, whether or not the move succeeds.
		/// </summary>
		private void DoAutoEndMove(AutoEndMove move, BoardChannel.AtFinish moveCardAnimationCallback)
		{           
			this.triggerCount += 1;
			
			if(board.moveWithAnimations)
			{
				board.myBus.Publish<BoardChannel.MoveCardsFromPileToPileWithAnimation>(
					new BoardChannel.MoveCardsFromPileToPileWithAnimation(move.card, 
					                                                      move.fromPile, move.toPile, 
					                                                      BoardChannel.MoveCardSource.AUTO_END,  
					                                                      moveCardAnimationCallback,
					                                                      mono != null));
			}
			else
			{
				// Without animations, an immediate move request is published with the AUTO_END
				// source and both trailing flags false.
				board.myBus.Publish<BoardChannel.MoveCardsFromPileToPile>(
					new BoardChannel.MoveCardsFromPileToPile(move.card, move.fromPile, move.toPile, 
					                                         BoardChannel.MoveCardSource.AUTO_END, 
					                                         false, false));
				
			}
			
			// Removed right after publishing, so the guard only covers the time the publish call
			// runs.
			this.lastSentCards.Remove(move.card);
            
		}
		
		public override string ToString()
		{
			// Gives, for example, "AutoEnd for <player> triggered 3 times".
			return "AutoEnd for " + player.ToString() + " triggered " + triggerCount + " times";
		}
	}

}
