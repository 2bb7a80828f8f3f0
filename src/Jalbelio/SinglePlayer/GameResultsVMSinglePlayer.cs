/*
 * Drives the single-player results screen. Init pulls the game result and the best stats through
 * event-bus listeners, sets each score row's target value, and chains the rows' counters so the
 * total counter climbs through the running sums. When the last row finishes, EndAllScores shows
 * the best-score marker, the played time and the best-time marker after DOTween delays. It then
 * publishes OpenNewGameContextMenu, which MenuBarSinglePlayer handles by opening its new-game
 * menu. A NewGameSinglePlayerPressed event finishes the modal, and OnDestroy removes this object's
 * listeners.
 */
using Jalbelio.Base;
using AlraVex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System;

namespace Jalbelio.SinglePlayer
{
    public class GameResultsVMSinglePlayer : MHBehaviour, IGameResultsVM {
        public CounterUIFixedDuration scoreCardsSent; //points for cards sent
		public CounterUIFixedDuration scoreCardsBack; //points forc ards back
		public CounterUIFixedDuration scoreTime; //points for time bonus
		public CounterUIFixedDuration scoreUndo; //points for  no undo bonus
		public CounterUIFixedDuration scoreWrong; //points for no wrong bonus
		public CounterUIFixedDuration scoreTotal; //points for the TOTAL

		public UnityEngine.UI.Text bestScore; //best score
		public UnityEngine.UI.Text time; //time
		public UnityEngine.UI.Text bestTime; //best time

		public UnityEngine.GameObject bestScoreGO; //best score so far
		public UnityEngine.GameObject bestTimeGO;
		public UnityEngine.GameObject timeRowGO; //time

		public bool editorMockData = false;

		protected EndGameResultSinglePlayer result;
        protected PlayerScoreSinglePlayerData scores;

        protected bool isBestScore;
        protected bool isBestTime;

	    public void Init()
	    {
            try
            {
                // This handler must run before the stats handler below, because the stats handler
                // reads the scores field set here.
                Jalbelio.Events.EventBus.Instance.AddListener<Jalbelio.Events.StickyChannel.ProviderRequestAsync<AlraVex.BaseTournamentManager>>(this, (ev) => {
                    this.result = (ev.instance as SinglePlayerTournamentManager).GetGameResult() as EndGameResultSinglePlayer;
                    this.scores = this.result.GetScoreData();
                    // A stored best of 0 means nothing was recorded before, so "-" is shown
                    // instead of a number.
                    this.bestTime.text = this.result.bestTimeSecondsBeforeThisGame == 0 ? "-" : this.result.bestTimeSecondsBeforeThisGameAsClockFormat();
                    this.bestScore.text = this.result.bestScoreBeforeThisGame == 0 ? "-" : this.result.bestScoreBeforeThisGame.ToString();
                });

                Jalbelio.Events.EventBus.Instance.AddListener<Jalbelio.Events.StickyChannel.ProviderRequestAsync<StatsManager>>(this, (ev) => {
                    SinglePlayerStatsManager stats = ev.instance as SinglePlayerStatsManager;
                    // Uses >= so a tie with the stored best score still counts as a new best
                    // score.
                    this.isBestScore = this.scores.GetTotalScore() >= stats.bestScore;
                    // A stored best time of 0 means no time exists yet, so any finished game
                    // counts as the best time.
                    if (stats.bestTime != 0)
                    {
                        this.isBestTime = this.result.GetSecondsPlayed() <= stats.bestTime;
                    }
                    else
                    {
                        this.isBestTime = true;
                    }
                });

                // This check passes only if the result handler has already run by this point;
                // otherwise Init logs the error and returns without wiring the counters.
                if(this.result == null)
                {
                    Debug.LogError("GameResultsVMSinglePlayer does not have a game result");
                    return;
                }

                // Each row's OnStart restarts the total counter for that row's segment, and the
                // completion of the last row hands over to EndAllScores.
                scoreCardsSent.OnStart.AddListener(this.StartAnimCardsSent);
			    scoreCardsBack.OnStart.AddListener(this.StartAnimCardsBack);
			    scoreTime.OnStart.AddListener(this.StartAnimTimeBonus);
			    scoreUndo.OnStart.AddListener(this.StartAnimNoUndoBonus);
			    scoreWrong.OnStart.AddListener(this.StartAnimNoWrongBonus);
                scoreWrong.OnComplete.AddListener(this.EndAllScores);

                scoreCardsSent.endValue = PlayerScoreSinglePlayer.GetMaxTotalScoreCards();
			    // The cards-back row shows the card points above the maximum for cards sent; for
			    // example, a scoreCards of 600 with a maximum of 520 gives 80.
			    scoreCardsBack.endValue = scores.scoreCards - PlayerScoreSinglePlayer.GetMaxTotalScoreCards();
			    scoreTime.endValue = scores.scoreTimeBonus;
			    scoreUndo.endValue = scores.scoreUndoBonus;
			    scoreWrong.endValue = scores.scoreWrongBonus;
            }
            catch (Exception e)
            {
                // Any failure skips the counters and goes straight to opening the new-game menu.
                Debug.LogException(e);
                this.EndAllAnimations();
            }

            // Reached after the try block completes or after an exception has been caught.
            Jalbelio.Events.EventBus.Instance.AddListener<GameChannel.NewGameSinglePlayerPressed>(this, this.AtNewGameButtonPressed);
        }

        protected void StartAnimCardsSent()
        {
            // Counts the total from 0 to the cards-sent maximum, using a duration 0.1 shorter than
            // the row's own, so the total settles just before the row's counter ends.
            scoreTotal.StopCount();
            scoreTotal.startValue = 0;
            scoreTotal.endValue = scoreCardsSent.endValue;
            scoreTotal.duration = scoreCardsSent.duration-0.1f;
            scoreTotal.StartCount();
        }

        /// <summary>
        /// Each later step starts the total where the previous step ended. The total therefore
        /// shows running sums: the cards, then plus the time bonus, then plus the undo bonus, then
        /// plus the wrong bonus.
        /// </summary>
        public void StartAnimCardsBack()
        {
            scoreTotal.StopCount();
            scoreTotal.startValue = scoreCardsSent.endValue;
            scoreTotal.endValue = scores.scoreCards;
            scoreTotal.duration = scoreCardsBack.duration - 0.1f;
            scoreTotal.StartCount();
        }

        public void StartAnimTimeBonus()
        {
            scoreTotal.StopCount();
            scoreTotal.startValue = scores.scoreCards;
            scoreTotal.endValue = scores.scoreCards + scores.scoreTimeBonus;
            scoreTotal.duration = scoreTime.duration - 0.1f;
            scoreTotal.StartCount();
        }

        public void StartAnimNoUndoBonus()
        {
            scoreTotal.StopCount();
            scoreTotal.startValue = scores.scoreCards + scores.scoreTimeBonus;
            scoreTotal.endValue = scores.scoreCards + scores.scoreTimeBonus + scores.scoreUndoBonus;
            scoreTotal.duration = scoreUndo.duration-0.1f;
            scoreTotal.StartCount();
        }

        public void StartAnimNoWrongBonus()
        {
            scoreTotal.StopCount();
            scoreTotal.startValue = scores.scoreCards + scores.scoreTimeBonus + scores.scoreUndoBonus;
            scoreTotal.endValue = scores.scoreCards + scores.scoreTimeBonus + scores.scoreUndoBonus + scores.scoreWrongBonus;
            scoreTotal.duration = scoreWrong.duration - 0.1f;
            scoreTotal.StartCount();
        }

        public void EndAllScores()
        {
            // Without a best score, the time text appears after 0.3 and the menu opens after
            // another 0.3. With a best score, both delays become 1.9, so the time text appears at
            // 1.9 and the menu opens at 3.8.
            float delay = 0.3f;
            if (this.isBestScore)
            {
                this.bestScoreGO.SetActive(true);
                delay = 1.9f;
            }

            Sequence completionSequence = DOTween.Sequence().SetDelay(delay);
            completionSequence.AppendCallback(() => {
                this.time.text = this.result.GetTimeAsClockFormat();
            });
            // AppendInterval returns the sequence itself, so OnStepComplete is attached to the
            // whole sequence and runs once the sequence finishes its cycle.
            completionSequence.AppendInterval(delay).OnStepComplete(() => {
                this.bestTimeGO.SetActive(this.isBestTime);
                this.EndAllAnimations();
            });
            completionSequence.PlayForward();
        }

        public void EndAllAnimations()
        {
            Jalbelio.Events.EventBus.Instance.Publish<MenuBarChannel.OpenNewGameContextMenu>(new MenuBarChannel.OpenNewGameContextMenu());
        }

        private void AtNewGameButtonPressed(GameChannel.NewGameSinglePlayerPressed e)
        {
            // Expects a GameResultsModal component on the same GameObject.
            this.gameObject.GetComponent<GameResultsModal>().myModalView.Finish();
        }

        private void OnDestroy()
        {
            Jalbelio.Events.EventBus.Instance.RemoveAllListeners(this);
        }
    }
}
