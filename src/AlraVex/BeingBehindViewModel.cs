/*
 * Compares the local player's score with the opponent's and signals when the local player falls
 * behind. It is active only when a BeingBehindLorroVel module exists and is enabled. Each board
 * announced by BoardReadyAfterInitPlayer has its score events routed to AtScoreUpdateEvent. A lead
 * of at least advance_points publishes AnimateBeingBehind(true) once and plays a throttled
 * "RedGlow" animation on each opponent score. Closing the gap publishes false once. Stop, finish
 * and destroy all kill the glow and remove every listener.
 */
using System;
using Jalbelio.Base;
using Jalbelio.Events;
using UnityEngine;

namespace AlraVex
{
	public class BeingBehindViewModel : MHBehaviour {

		private SolitaireBoardModel userBoard;
		private SolitaireBoardModel oppBoard;
		/// <summary>
		/// Makes each AnimateBeingBehind event fire once per change of state rather than on every
		/// score update.
		/// </summary>
		bool alreadyAnimatedBeingBehind = false;
		int userScore;
		int opponentScore;
		private BeingBehindLorroVel module;
		/// <summary>
		/// Starts at 0, so the first glow needs Time.time to have passed glow_cooldown_seconds.
		/// </summary>
		protected float lastAnimationTime;

		void Start () {			
            base.Start();

            module = this.GetLorroVel<BeingBehindLorroVel>();
            
            // if module is disabled, does nothing
            if (module == null || !module.enabled.AsBool)
                return;
			
			EventBus.Instance.AddListener<GameChannel.StopGame> (this, AtTheGameHasStopped);
			EventBus.Instance.AddListener<GameChannel.TheGameHasFinished>(this, AtTheGameHasFinished);
			
			EventBus.Instance.AddListener<GameChannel.BoardReadyAfterInitPlayer>(this, AtBoardReadyAfterInitPlayer);
			
		}

		public void AtTheGameHasStopped(GameChannel.StopGame e)
		{
			StopAnimationAndRemoveListeners();
		}
		
		public void AtTheGameHasFinished(GameChannel.TheGameHasFinished e)
		{
			StopAnimationAndRemoveListeners();
		}

		/// <summary>
		/// Scores are sorted by whether the event's player is local, not by which board raised the
		/// event.
		/// </summary>
		private void AtScoreUpdateEvent(BoardChannel.ScoreUpdateEvent e)
		{
            // Se necesita saber el puntaje de credito de cada jugador
			if(e.player.isLocalPlayer)
				userScore = e.score;
			else
				opponentScore = e.score;
            
			CheckForBeingBehindAnimations(isOpponent: !e.player.isLocalPlayer);
			
		}

		/// <summary>
		/// Example with advance_points 50: user 100, opponent 160 gives a gap of 60, so true is
		/// published and the board glows. Opponent at 170 glows again without a new event. User at
		/// 130 gives a gap of 40, so false is published.
		/// </summary>
		void CheckForBeingBehindAnimations(bool isOpponent)
		{
			// the points needed to start beeing behind
			if(opponentScore - userScore >= module.advance_points.AsInt)
			{
				if(!alreadyAnimatedBeingBehind)
				{
					alreadyAnimatedBeingBehind = true;


					EventBus.Instance.Publish<BoardChannel.AnimateBeingBehind>(new BoardChannel.AnimateBeingBehind(true));
				}

				if(isOpponent)
				{
					AnimateBoard();

				}
			}
			// when he is ahead again
			else if(alreadyAnimatedBeingBehind)
			{
				alreadyAnimatedBeingBehind = false;

				EventBus.Instance.Publish<BoardChannel.AnimateBeingBehind>(new BoardChannel.AnimateBeingBehind(false));
			}
		}

		void AnimateBoard()
		{
			// Example with a 3-second cooldown: last glow at 10.0 and now 12.0 gives 2.0, so the
			// glow is skipped.
			float timeSinceLastAnim = Time.time - lastAnimationTime;
			if (timeSinceLastAnim < module.glow_cooldown_seconds.AsFloat)
				return;
			lastAnimationTime = Time.time;
			try {
				if (gameObject != null) {
					AnimationHelper.StartAllAnimationsInChildren (gameObject, "RedGlow");
				} else {
					Logger.Error ("BeingBehindVM - Somehow gameobject is null");
				}
			} catch (Exception exp) {
				Logger.Exception (exp);
			}
		}

        
        private void AtBoardReadyAfterInitPlayer(GameChannel.BoardReadyAfterInitPlayer e)
        {
            if (e.board.player.isLocalPlayer)
            {
                userBoard = e.board;
                e.board.myBus.AddListener<BoardChannel.ScoreUpdateEvent>(this, AtScoreUpdateEvent);
            }
            else
            {
                oppBoard = e.board;
                e.board.myBus.AddListener<BoardChannel.ScoreUpdateEvent>(this, AtScoreUpdateEvent);
            }
        }
		void OnDestroy()
		{
			StopAnimationAndRemoveListeners();
		}

        /// <summary>
        /// Board listeners are removed before the board references are cleared, and the global
        /// listeners last. Each stage catches and logs its own exceptions, so a failure in the
        /// animation cleanup does not skip the listener cleanup.
        /// </summary>
        void StopAnimationAndRemoveListeners()
        {
			try{
				if(gameObject != null){
					AnimationHelper.KillDOTweenAnimationsInChildren(gameObject, "RedGlow");
				}
			} catch(Exception exp) {
				Logger.Exception (exp);
			}
            try
            {
                if (userBoard != null && userBoard.myBus != null)
                    userBoard.myBus.RemoveAllListeners(this);

                if (oppBoard != null && oppBoard.myBus != null)
                    oppBoard.myBus.RemoveAllListeners(this);

                userBoard = null;
                oppBoard = null;

                EventBus.Instance.RemoveAllListeners(this);
            }
            catch (Exception exp)
            {
                Logger.Exception(exp);
            }
        }
	}
}
