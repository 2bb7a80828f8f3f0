/*
 * Leaderboard events built on the GameEvent base. RankUpdate carries which leaderboard changed and
 * its latest server rank data, both fixed once the event is constructed.
 */
using UnityEngine;
using Jalbelio.Leaderboard;
using Jalbelio.Events;

public class LeaderboardChannel : GameEvent
{
    public string channelName = "LeaderboardChannel";


    public class RankUpdate : LeaderboardChannel
    {
        
        

        public RankUpdate (LeaderboardTypes.Types type, LeaderboardRanksServerData data)
        {
            this.type = type;
            this.latest = data;
        }

        public LeaderboardTypes.Types type { get; private set; }

        public LeaderboardRanksServerData latest { get; private set; }
    }



}
