using System.Collections.Generic;
using System.Linq;

namespace AlraVex
{
    /// <summary>
    /// What the tracking keeps of the tournament being played, round by round, for the quest
    /// conditions it logs.
    /// </summary>
    public class TournamentTracking
    {
        /// <summary>
        /// One round played: whether magic and undo were used in it, and its result.
        /// </summary>
        public class Round
        {
            public const int HighScore = 150;
            public const int MaxScore = 154;

            public bool usedMagic;
            public bool usedUndo;
            public EndGameResult result;

            public void SetEndGameResult(EndGameResult result)
            {
                this.result = result;
            }

            public bool IsHighScore()
            {
                return result != null && result.GetLocalUserScore() >= HighScore;
            }

            public bool IsMaxScore()
            {
                return result != null && result.GetLocalUserScore() >= MaxScore;
            }

            public bool Is(ResultType type)
            {
                return result != null && result.GetResult() == type;
            }
        }

        List<Round> rounds = new List<Round>();

        public void RoundStarted()
        {
            rounds.Add(new Round());
        }

        public Round GetLastRound()
        {
            return rounds.LastOrDefault();
        }

        /// <summary>
        /// The last round was won right after a drawn one, its rematch.
        /// </summary>
        public bool WonRematch()
        {
            int count = rounds.Count;
            return count >= 2 && rounds[count - 1].result != null && rounds[count - 1].result.IsAnyWin() && rounds[count - 2].Is(ResultType.Draw);
        }

        /// <summary>
        /// Every round played was won with all four kings.
        /// </summary>
        public bool FourKingAllRounds()
        {
            return rounds.Count > 0 && rounds.All(round => round.Is(ResultType.Won4K));
        }

        public void Reset()
        {
            rounds.Clear();
        }
    }
}
