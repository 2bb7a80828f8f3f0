/*
 * Event types that ApplicationPause publishes: a bare pause event, and a resume event that carries
 * the difference between the resume and pause timestamps.
 */
using Jalbelio.Events;
using Jalbelio.Currencies;
using Jalbelio.Base;

public class ApplicationChannel : GameEvent
{
    public class ApplicationPaused : ApplicationChannel
    {
    }

    public class ApplicationResumed : ApplicationChannel
    {
        public int secondsPaused { get; private set; }

        public ApplicationResumed(int secondsPaused)
        {
            this.secondsPaused = secondsPaused;
        }
    }
}
