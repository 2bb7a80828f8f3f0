using AlraVex;
using AlraVex.MHSerializationChannel;

namespace Jalbelio.Events
{
    public class TournamentChannel : GameEvent
    {
        public string channelName = "TournamentChannel";

        /// <summary>
        /// Moves the start of the tournament cooldown to the given unix time in seconds.
        /// </summary>
        public class SetCooldownStartTime : TournamentChannel
        {
            public int startTime;

            public SetCooldownStartTime(int startTime)
            {
                this.startTime = startTime;
            }
        }

        /// <summary>
        /// A lost tournament's cooldown has begun.
        /// </summary>
        public class CooldownStarted : TournamentChannel {}

        /// <summary>
        /// The cooldown is over (run out, reset or skipped).
        /// </summary>
        public class CooldownFinished : TournamentChannel {}

        public class TournamentStarted : TournamentChannel {}

        /// <summary>
        /// The tournament is over: its final won, or a round lost.
        /// </summary>
        public class TournamentEnded : TournamentChannel
        {
            public bool userWon;

            public TournamentEnded(bool userWon)
            {
                this.userWon = userWon;
            }
        }

        /// <summary>
        /// Where the next tournament will have been started from.
        /// </summary>
        public class TournamentOriginChanged : TournamentChannel
        {
            public TournamentStartOrigin origin;

            public TournamentOriginChanged(TournamentStartOrigin origin)
            {
                this.origin = origin;
            }
        }

        public class AfterPracticeOpen : TournamentChannel {}

        public class AfterPracticeStartTournament : TournamentChannel {}

        /// <summary>
        /// The results modal's view is done with the result shown.
        /// </summary>
        public class GameResultsModalFinished : TournamentChannel
        {
            public IEndGameResult result;

            public GameResultsModalFinished(IEndGameResult result)
            {
                this.result = result;
            }
        }

        public class ShopHelpBubbleClicked : TournamentChannel
        {
            public bool opened;

            public ShopHelpBubbleClicked(bool opened)
            {
                this.opened = opened;
            }
        }
    }
}
