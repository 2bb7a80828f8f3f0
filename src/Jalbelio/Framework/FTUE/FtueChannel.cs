using Jalbelio.Events;

namespace Jalbelio.Framework.FTUE
{
    /// <summary>
    /// The first-time experience's progress.
    /// </summary>
    public class FtueChannel : GameEvent
    {
        public string channelName = "FtueChannel";

        /// <summary>
        /// The main FTUE reached a new step.
        /// </summary>
        public class FtueStepUpdated : FtueChannel
        {
            public int newValue;

            public FtueStepUpdated(int newValue)
            {
                this.newValue = newValue;
            }
        }
    }
}
