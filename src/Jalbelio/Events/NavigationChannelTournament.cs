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
    }
}
