/*
 * Turns Unity's pause callbacks into ApplicationPaused and ApplicationResumed events, the second
 * one carrying the difference between the resume and pause timestamps. A resume with no recorded
 * pause publishes nothing.
 */
using Jalbelio.Events;
using Jalbelio.Base;
using Jalbelio.Currencies;
using Jalbelio.Navigation;
using AlraVex;
using UnityEngine;
using UnityEngine.Events;

public class ApplicationPause : MHBehaviour
{
    public int timeAppWentToBg { get; private set; }

    public bool pauseWasSet { get; private set; }

    public void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            pauseWasSet = true;

            EventBus.Instance.Publish(new ApplicationChannel.ApplicationPaused());

            timeAppWentToBg = DateTimeUtil.GetUnixTimestamp();
            Log("AppPause", "ApplicationManager OnApplication Manager Pause ");
        }
        else
        {
            if (!pauseWasSet)
                return;

            pauseWasSet = false;
            // Example: paused at 1000 and resumed at 1042 gives secondsPaused 42.
            EventBus.Instance.Publish(new ApplicationChannel.ApplicationResumed(DateTimeUtil.GetUnixTimestamp() - timeAppWentToBg));
        }
    }

}
