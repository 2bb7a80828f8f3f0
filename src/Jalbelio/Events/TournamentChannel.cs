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
        /// A tournament is over, won by the user or not.
        /// </summary>
        public class TournamentEnded : TournamentChannel
        {
            public bool userWon;

            public TournamentEnded(bool userWon)
            {
                this.userWon = userWon;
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
