/*
 * Packages the outcome of a finished single-player game: the result type, the score breakdown, the
 * cards sent and the seconds played, plus the player's best score and best time from before this
 * game. The first constructor reads all of these from a live Player. The second constructor takes
 * them directly and leaves both best values at 0. Getters expose the stored values, and the two
 * clock-format methods turn seconds into text through SinglePlayerStatsManager.SecondsToNiceTime.
 */
using AlraVex;
using Jalbelio.Base;
using UnityEngine;

namespace Jalbelio.SinglePlayer
{
    public class EndGameResultSinglePlayer : MHModel, IEndGameResult
    {
        protected ResultType result;
        protected PlayerScoreSinglePlayerData scores;
        protected bool is4K;
        protected int cardsSent;
        protected int secondsPlayed;
        /// <summary>
        /// A value of 0 is shown as "-" by GameResultsVMSinglePlayer.
        /// </summary>
        public int bestScoreBeforeThisGame;
        public int bestTimeSecondsBeforeThisGame;

        public EndGameResultSinglePlayer(Player user, int bestScoreBeforeThisGame, int bestTimeSecondsBeforeThisGame)
        {
            // The game counts as 4K only when every card in the deck was sent; for example, 52 of
            // 52 gives Won4K and 51 of 52 gives Lost. So this constructor only ever yields Won4K
            // or Lost.
            this.is4K = user.gameData.CardsSent == user.gameData.board.deckModel.GetItemsCount();
            // Expects the player's score manager to be a PlayerScoreSinglePlayer: the 'as' cast
            // yields null for any other type, and reading scores from null then throws.
            this.scores = (user.managers.scoreManager as PlayerScoreSinglePlayer).scores;
            this.cardsSent = user.gameData.CardsSent;
            this.secondsPlayed = user.gameData.boardTimer.GetTimerInSeconds();
            if (this.is4K)
            {
                this.result = ResultType.Won4K;
            }
            else
            {
                this.result = ResultType.Lost;
            }
            this.bestScoreBeforeThisGame = bestScoreBeforeThisGame;
            this.bestTimeSecondsBeforeThisGame = bestTimeSecondsBeforeThisGame;
        }

        /// <summary>
        /// Both best-before values keep their default of 0 with this constructor, so the results
        /// screen shows "-" for them.
        /// </summary>
        public EndGameResultSinglePlayer(ResultType result, PlayerScoreSinglePlayerData scores, int cardsSent, int secondsPlayed)
        {
            this.result = result;
            this.scores = scores;
            this.cardsSent = cardsSent;
            this.secondsPlayed = secondsPlayed;
        }

        public ResultType GetResult()
        {
            return this.result;
        }

        public int GetLocalUserScore()
        {
            return this.scores.GetTotalScore();
        }

        /// <summary>
        /// Any ResultType not listed in either switch makes both IsAnyWin and IsAnyLose return
        /// false.
        /// </summary>
        public bool IsAnyWin()
        {
            switch (this.result)
            {
                case ResultType.Won:
                case ResultType.Won4K:
                    return true;
            }
            return false;
        }

        public bool IsAnyLose()
        {
            switch (this.result)
            {
                case ResultType.Lost:
                case ResultType.Lost4K:
                case ResultType.Abandon:
                case ResultType.Forfeit:
                    return true;
            }
            return false;
        }

        public int GetLocalUserCardsSent()
        {
            return this.cardsSent;
        }

        public PlayerScoreSinglePlayerData GetScoreData()
        {
            return this.scores;
        }

        public int GetSecondsPlayed()
        {
            return this.secondsPlayed;
        }

        public string GetTimeAsClockFormat()
        {
            return SinglePlayerStatsManager.SecondsToNiceTime(this.secondsPlayed);
        }

        public string bestTimeSecondsBeforeThisGameAsClockFormat()
        {
            return SinglePlayerStatsManager.SecondsToNiceTime(this.bestTimeSecondsBeforeThisGame);
        }
    }
}
