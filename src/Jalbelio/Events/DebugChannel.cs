/*
 * Event types for the debug menu: adding, removing or clearing named actions; handing the whole
 * name-to-action map to a callback; menu on/off and volume-button signals; and info values. The
 * InfoValue subclasses add no fields, so the subclass itself identifies the row and value holds
 * the object to show. CrossPromoParams carries several player values in one event.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Jalbelio.Events
{
    /// <summary>
    /// The debug menu's events: actions added and removed by name, and the values of its info rows.
    /// </summary>
    public class DebugChannel : GameEvent
    {
        public string channelName = "DebugChannel";

        public class AddDebugFunction : DebugChannel
        {
            public string name;
            public UnityAction function;
        }

        public class RemoveDebugFunction : DebugChannel
        {
            public string name;
        }

        public class ClearAllDebugFunctions : DebugChannel { }

        public class GetAllFunctions : DebugChannel
        {
            /// <summary>
            /// The map comes back through this callback because Publish returns nothing.
            /// </summary>
            public Action<Dictionary<string, UnityAction>> callback;
        }

        public class EnabledMenu : DebugChannel { }

        public class DisabledMenu : DebugChannel { }

        public class ShowVolumeButton : DebugChannel { }

        /// <summary>
        /// An info row's new value, shown by the row named after the event's type.
        /// </summary>
        public class InfoValue : DebugChannel
        {
            /// <summary>
            /// Typed as object, so ints, strings or any other value fit this one field.
            /// </summary>
            public object value;
        }

        public class ShuffleID : InfoValue { }
        public class MagicBalance : InfoValue { }
        public class DailyCooldown : InfoValue { }
        public class Lifetime : InfoValue { }
        public class NumPlayedGames : InfoValue { }
        public class FTUEStep : InfoValue { }
        public class TournamentWins : InfoValue { }
        public class TournamentsPlayed : InfoValue { }

        public class CurrentModal : DebugChannel
        {
            public object toggle;
            public string modalName;
        }

        public class CrossPromoParams : DebugChannel
        {
            public bool hasFacebook;
            public int magicQty;
            public object payingStatus;
            public int aiLevel;
            public object deviceType;
            public int lifetime;
        }
    }
}
