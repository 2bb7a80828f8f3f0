/*
 * Event types for the quit modal. The three modal moments carry the tournament type, the round
 * number and whether the player is in the tree; each constructor copies them in through the
 * protected Set. The back-button toggles carry no data.
 */
using Jalbelio.Events;

namespace AlraVex
{
    /// <summary>
    /// The quit modal's moments, with the round they concern; and the back key turned on or off.
    /// </summary>
    public class QuitScreenChannel : GameEvent
    {
        /// <summary>
        /// Because this is an instance field, every event subclass carries this same name.
        /// </summary>
        public string channelName = "QuitScreenChannel";
        public TournamentType tournamentType;
        public int roundNumber;
        public bool isInTree;

        public class QuitScreenOpened : QuitScreenChannel
        {
            public QuitScreenOpened(TournamentType tournamentType, int roundNumber, bool isInTree) { Set(tournamentType, roundNumber, isInTree); }
        }

        public class QuitScreenClosed : QuitScreenChannel
        {
            public QuitScreenClosed(TournamentType tournamentType, int roundNumber, bool isInTree) { Set(tournamentType, roundNumber, isInTree); }
        }

        /// <summary>
        /// Quit carries the same three values as the open and close events.
        /// </summary>
        public class Quit : QuitScreenChannel
        {
            public Quit(TournamentType tournamentType, int roundNumber, bool isInTree) { Set(tournamentType, roundNumber, isInTree); }
        }

        /// <summary>
        /// This event is built with the parameterless constructor, so tournamentType keeps its enum
        /// default, roundNumber is 0 and isInTree is false.
        /// </summary>
        public class EnableBackButton : QuitScreenChannel {}

        public class DisableBackButton : QuitScreenChannel {}

        /// <summary>
        /// Used only by the three data-carrying constructors; the fields stay public, so other code
        /// can still set them directly.
        /// </summary>
        protected void Set(TournamentType tournamentType, int roundNumber, bool isInTree)
        {
            this.tournamentType = tournamentType;
            this.roundNumber = roundNumber;
            this.isInTree = isInTree;
        }
    }
}
