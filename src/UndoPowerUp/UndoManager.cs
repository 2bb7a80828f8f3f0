/*
 * Records a player's card moves from the board's event bus and reverses the latest one when an
 * UndoActionEvent arrives. Each recorded move becomes an UndoData pushed on an UndoHistory. An
 * undo pops it and publishes a move event marked MoveCardSource.UNDO back to the source pile; that
 * mark keeps the reverse move out of the history. The undo button follows UndoButtonChangeState
 * events, and an optional LimitedUsageModel caps how many undos can be spent. isBusy blocks a
 * second undo until the current one finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AlraVex;
using Jalbelio.Events;
using Jalbelio.Base;
using DG.Tweening;

namespace UndoPowerUp
{
    public class UndoManager : MHModel
    {

        /// <summary>
        /// Board whose bus carries the move, undo and button events used here.
        /// </summary>
        SolitaireBoardModel boardModel;

        /// <summary>
        /// True from the start of an undo until its move reports back. Undo requests that arrive
        /// meanwhile are ignored.
        /// </summary>
        bool isBusy = false;
		protected UndoHistory undoHistory = new UndoHistory();

        /// <summary>
        /// Optional cap on undos; null means no limit and no use is charged.
        /// </summary>
        public LimitedUsageModel limitedUsages;

        Player player;

        public MovingPileModel reservedMovingPileFlat { get; protected set; }


        public UndoManager(Player player, LimitedUsageModel limitedUsages = null)
        {
            this.boardModel = player.gameData.board;

            // Set before AddListeners, so a later Enable() does not add a second set of listeners.
            this.isEnabled = true;

            this.undoHistory = new UndoHistory();

            this.limitedUsages = limitedUsages;
            this.player = player;

            this.AddListeners();
            // Clears the history and publishes a disabled button state, so undo starts switched
            // off.
            this.ResetHistoryForUndo();

            //separate movingPile to flat cards            
            this.reservedMovingPileFlat = boardModel.GetFirstFreeMovingPile(true);

            if(reservedMovingPileFlat == null)
            {
                // Undo needs its own moving pile; without a free one the manager cannot be built, so
                // the listeners added above are taken off again.
                RemoveListeners();
                throw new UnityException("Hint cannot GetFirstFreeMovingPile. I Want My Own Pile!!");
            }

            reservedMovingPileFlat.SetReserved("undoFlat");

        }


        public bool isEnabled { get; private set; }

        public void Enable()
        {
            if (!isEnabled)
            {
                isEnabled = true;
                AddListeners();
            }
        }

        public void Disable()
        {
            if (isEnabled)
            {
                isEnabled = false;
                // RemoveListeners drops all of this object's listeners on both buses, including
                // pause, resume and stop, so none of those events reach it while it is disabled.
                RemoveListeners();
            }
        }



        void AtAfterCardsReachedDestination(BoardChannel.AfterCardsReachedDestination reachedEvent)
        {
            // Moves made during the deal are never recorded.
            if (!boardModel.dealWasDone)
            {
                return;
            }

            // A move made by a magic power-up clears the whole history, so no earlier move can be
            // undone past it.
            if(reachedEvent.moveCardSource == BoardChannel.MoveCardSource.MAGIC)
            {
                ResetHistoryForUndo();
                return;
            }

            // The reverse move of an undo comes back through this event and is not recorded;
            // otherwise the next undo would redo it.
            if(reachedEvent.moveCardSource == BoardChannel.MoveCardSource.UNDO)
            {
                return;
            }

            // If the rules say the moved run's last card cannot be moved from pileTo, the history
            // is cleared instead of recording the move.
            if(!boardModel.cardRules.CardCanBeMovedFrom(reachedEvent.GetLastCard(), reachedEvent.pileTo))
            {
                ResetHistoryForUndo();
                return;
            }

            if(reachedEvent.pileTo == reachedEvent.pileFrom)
            {
                // this happen on awake
                return;
            }

            // Pushed on top, so the next undo pops this move first.
            undoHistory.AddMoveToUndoHistory( new UndoData(reachedEvent));
            EnableUndoButton();
            
        }

        public void AtSendToFoundationAnimationStarted(BoardChannel.SendToFoundationAnimationStarted e)
        {
            // Undo is switched off as soon as a send-to-foundation animation starts.
            boardModel.myBus.Publish(new BoardChannel.UndoButtonChangeState(false));
        }

		public void AtSendToFoundationAnimationFinished(BoardChannel.SendToFoundationAnimationFinished e)
        {
        }


        void AtDeckReset(BoardChannel.DeckReset reachedEvent)
        {
            undoHistory.AddMoveToUndoHistory(new UndoData(boardModel.pileDraw, boardModel.pileDiscard, boardModel.pileDraw.cards));
            EnableUndoButton();



        }


       
        void SetTouchInputLocked(bool locked)
        {
            GameObject g = GameObject.Find("TouchInputLayer");
            if(g != null)
            {
                UnityEngine.UI.Image image = g.GetComponent<UnityEngine.UI.Image>();
                if(image != null)
                {
                    Log("unlock input", locked.ToString());
                    image.enabled = locked;
                }
            }
        }





        //Handle undo move
        void AtUndoAction(BoardChannel.UndoActionEvent e)
        {
            // Checks run in order and a rejected request is only logged: disabled or paused, an
            // undo already in flight, board animations, powerup blockers, then a used-up limit.
            if (!isEnabled || isBusy || boardModel.IsBoardBusyWithAnimation())
            {
                Logger.Warn("Ignored undo touch because isEnabled:" + this.isEnabled + " isBusy " + this.isBusy + " IsBoardBusyWithAnimation" + boardModel.IsBoardBusyWithAnimation());
                return;
            }


            if(boardModel.powerupBlockers > 0)
            {
                Logger.Warn("Ignored undo touch because powerupBlockers");
                return;
            }
            

            if(limitedUsages != null && limitedUsages.IsDepleted())
            {
                Logger.Warn("Try to use undo but limitedUsages is deplated");
                return;
            }

            if (undoHistory.HasAvailableMoves())
			{               
				// Pops the latest move. payIfLimited from the event decides whether a limited use
				// is charged.
				FireUndoEventWithData(undoHistory.GetNextAvailableUndoMove(), e.payIfLimited);
			}
			else
			{
                Logger.Warn("Ignored undo touch because NO HasAvailableMoves");
                // A request with an empty history also publishes the disabled button state.
                ResetHistoryForUndo();
			}


		}


        void FireUndoEventWithData(UndoData data, bool payIfLimited = true)
        {
            // Set before either branch. The draw-pile branch clears it before returning; the
            // normal branch clears it in the completion callback.
            isBusy = true;

            //Caso especial. Esses casos aí não estão cobertos pela postura geral de, só mover uma cardada pelo Undo
            if (data.originalDestination.pileType == CardPileType.Deck_Draw)
            {
                //Reorder cards
                data.originalDestination.cards.Reverse();
                
                //turn faceUp
                foreach (Card card in data.originalDestination.cards)
                {
                    // A move recorded from the draw pile returns all of its cards at once. The
                    // list is first reversed in place (A,B,C becomes C,B,A), and each card is
                    // turned face up without animation.
                    card.TurnFaceUp(animated: false);
                }

                if (boardModel.moveWithAnimations)
                {
                    // The animated event gets a new list holding the same cards, and it moves them
                    // through the board's deck-reset moving pile.
                    var ev = new BoardChannel.MoveCardsFromPileToPileWithAnimation(new List<Card>(data.originalDestination.cards), data.originalDestination, data.originalSource, BoardChannel.MoveCardSource.UNDO, false);
                    ev.useReservedMovingPile = boardModel.deckResetMovingPile;     
                    boardModel.myBus.Publish(ev);


                }
                else
                {
                    boardModel.myBus.Publish(new BoardChannel.MoveCardsFromPileToPile(data.originalDestination.cards, data.originalDestination, data.originalSource, BoardChannel.MoveCardSource.UNDO));
                }

                boardModel.myBus.Publish(new BoardChannel.UndoDeckReset());




                // This branch clears isBusy right after publishing and never spends a limited use,
                // because completedCallback is not used here.
                isBusy = false;
                return;
            }

            
            if(data.shouldTurnLastCardDownOnDestination && data.originalSource.pileType != CardPileType.Deck_Draw)
            {
                // Turns down the card that is now last on the source pile before the cards return
                // on top of it. Draw-pile sources are skipped here and handled in the callback.
                data.originalSource.TurnFaceDownLastCard();
            }

            
            BoardChannel.AtFinish completedCallback = (wasSuccess) =>
            {
                if (wasSuccess)
                {
                    boardModel.myBus.Publish(new BoardChannel.UndoActionEventValid());

                    if(data.originalSource.pileType == CardPileType.Deck_Draw)
                    {
                        // When cards return to the draw pile, the first moved card is turned face
                        // down.
                        data.movedCards[0].TurnFaceDown();
                    }

                    if(limitedUsages != null && payIfLimited)
                    {
                        limitedUsages.Use();

                        // Spending the last use turns the button off, and EnableUndoButton then
                        // keeps it off.
                        if (limitedUsages.IsDepleted())
                        {
                            DisableUndoButton();
                        }
                    }
                }
                else
                {

                    // On failure the face changes are reversed and the move is pushed back, so the
                    // same undo can be tried again.
                    if(data.originalSource.pileType == CardPileType.Deck_Draw)
                    {
                        data.originalSource.TurnFaceDownLastCard();
                    }
                    else if (data.shouldTurnLastCardDownOnDestination)
                    {
                        data.originalSource.TurnFaceUpLastCard();
                    }

                    undoHistory.AddMoveToUndoHistory(data);
                    EnableUndoButton();
                }

                isBusy = false;
            };



            if (boardModel.moveWithAnimations)
            {
                boardModel.myBus.Publish(new BoardChannel.MoveCardsFromPileToPileWithAnimation(data.movedCards, data.originalDestination, data.originalSource, BoardChannel.MoveCardSource.UNDO, completedCallback));
            }
            else {
                // Without animations the move is done at once, so the success callback is run after
                // it: a limited use is spent and a card put back on the draw pile is turned face down.
                boardModel.myBus.Publish(new BoardChannel.MoveCardsFromPileToPile(data.movedCards, data.originalDestination, data.originalSource,BoardChannel.MoveCardSource.UNDO));
                completedCallback(true);
            }

        }

        void ResetHistoryForUndo()
        {
            this.Log("ResetHistoryForUndo");
            undoHistory.ResetUndoHistory();
            DisableUndoButton();

        }

        void EnableUndoButton()
        {
            // With a limit and no uses left, the enable request is dropped, so the button stays
            // off.
            if (limitedUsages != null && limitedUsages.IsDepleted())
            {
                return;
            }
            boardModel.myBus.Publish(new BoardChannel.UndoButtonChangeState(true));
        }

        void DisableUndoButton()
        {
            boardModel.myBus.Publish(new BoardChannel.UndoButtonChangeState(false));
        }


        void AddListeners()
        {
            boardModel.myBus.AddListener<BoardChannel.UndoActionEvent>(this, AtUndoAction);
            boardModel.myBus.AddListener<BoardChannel.AfterCardsReachedDestination>(this, AtAfterCardsReachedDestination);
            boardModel.myBus.AddListener<BoardChannel.SendToFoundationAnimationStarted>(this, AtSendToFoundationAnimationStarted);
            boardModel.myBus.AddListener<BoardChannel.SendToFoundationAnimationFinished>(this, AtSendToFoundationAnimationFinished);

            EventBus.Instance.AddListener<GameChannel.PauseGame>(this, AtPauseGame);
            EventBus.Instance.AddListener<GameChannel.ResumeGame>(this, AtResumeGame);
            EventBus.Instance.AddListener<GameChannel.BeforeStopGame>(this, AtBeforeStopGame);

        }

        void RemoveListeners()
        {
            boardModel.myBus.RemoveAllListeners(this);
            EventBus.Instance.RemoveAllListeners(this);
            
        }

        public void AtPauseGame(GameChannel.PauseGame e)
        {
            // Pause and resume only flip isEnabled. The listeners stay attached, and AtUndoAction
            // checks the flag.
            this.isEnabled = false;
        }

        public void AtResumeGame(GameChannel.ResumeGame e)
        {
            this.isEnabled = true;
        }

        public void AtBeforeStopGame(GameChannel.BeforeStopGame e)
        {
            try
            {
                this.isEnabled = false;          
                // With limitedUsages dropped, no use is checked or charged after stop. Errors
                // during this teardown are logged, not rethrown.
                limitedUsages = null;
                RemoveListeners();
            }catch(Exception err)
            {
                Debug.LogException(err);
            }
        }
        

        //Testing function
        public override string ToString()
        {
            return "UndoManager enabled = " + this.isEnabled + " for player " + this.player.ToString() + " has " + this.undoHistory.GetAvailableMovesCount() + " available undo moves";
        }

	}

}
