/*
 * Declares events announcing changes to player properties, each nested in PlayerPropertiesChannel
 * and carrying the new value: an id string, a lifetime in days, or an AI level. The paying-status
 * event carries both the old and the new value, so a receiver can compare them without keeping its
 * own copy.
 */
using Jalbelio;
using Jalbelio.Events;


public class PlayerPropertiesChannel : GameEvent
{
    public class FacebookIdPropertyUpdate : PlayerPropertiesChannel
    {
        public FacebookIdPropertyUpdate(string fbId) { facebookId = fbId; }

        public string facebookId { get; private set; }
    }

    public class UserLifetimePropertyUpdate : PlayerPropertiesChannel
    {
        public UserLifetimePropertyUpdate(int days) { lifetimeDays = days;}

        public int lifetimeDays { get; private set;}
    }

    public class AiLevelPropertyUpdate : PlayerPropertiesChannel
    {
        /// <summary>
        /// Unlike the other values here, aiLevel is a public field and can be changed after
        /// construction.
        /// </summary>
        public int aiLevel;

        public AiLevelPropertyUpdate(int level)
        {
            aiLevel = level;
        }
    }

#region PayingStatus
    public class PayingStatusPropertyUpdate : PlayerPropertiesChannel
    {
        public PayingStatusPropertyUpdate(MHIAP.PayingStatus oldValue, MHIAP.PayingStatus newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }
        
        public MHIAP.PayingStatus oldValue { get; private set;}
        public MHIAP.PayingStatus newValue { get; private set;}
    }
#endregion
}
