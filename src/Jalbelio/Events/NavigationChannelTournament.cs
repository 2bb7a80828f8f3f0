using AlraVex;

namespace Jalbelio.Events
{
    /// <summary>
    /// Navigation moments of the tournament game that tracking follows.
    /// </summary>
    public class NavigationChannelTournament : GameEvent
    {
        public string channelName = "NavigationChannelTournament";

        /// <summary>
        /// The app is opened for the first time with these prefs.
        /// </summary>
        public class FirstAppOpenTracking : NavigationChannelTournament {}

        /// <summary>
        /// A round (or the practice game) starts.
        /// </summary>
        public class TournamentRoundStart : NavigationChannelTournament {}

        /// <summary>
        /// A round has been played: the tournament after it, the result, and the round it was.
        /// </summary>
        public class TournamentRoundEnd : NavigationChannelTournament
        {
            public ITournament tournament;
            public IEndGameResult gameResult;
            public int lastPlayedRoundNumber;

            public TournamentRoundEnd(ITournament tournament, IEndGameResult gameResult, int lastPlayedRoundNumber)
            {
                this.tournament = tournament;
                this.gameResult = gameResult;
                this.lastPlayedRoundNumber = lastPlayedRoundNumber;
            }

            public bool WasPractice()
            {
                return tournament.GetTournamentType() == TournamentType.PRACTICE;
            }
        }

        public class RateUsTracking : NavigationChannelTournament
        {
            public RateHelper.RateModalType modalType;
            public bool pressedYes;

            public RateUsTracking(RateHelper.RateModalType modalType, bool pressedYes)
            {
                this.modalType = modalType;
                this.pressedYes = pressedYes;
            }
        }

        /// <summary>
        /// A tutorial slide (zero-based) was shown, in the tutorial or over a game.
        /// </summary>
        public class FTUETracking : NavigationChannelTournament
        {
            public bool fromGame;
            public int screenShown;
        }
    }
}
