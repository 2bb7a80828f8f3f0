/*
 * Acts as the root navigation node: attaching publishes a one-time first-launch tracking event,
 * then opens the default start screen, while resuming opens a passed screen or attaches again.
 */
using UnityEngine;
using Jalbelio.Events;
using Jalbelio.Navigation;
using static AlraVex.MHNavigationChannel;
using static Jalbelio.Navigation.NavigationChannel;

public class ApplicationRootNode : Jalbelio.Navigation.Node 
{
    protected bool hasModal = false;
    private readonly string firstAppKey = "FIRST_APP_OPEN_PREFS_KEY";

    public ApplicationRootNode(){

    }

    public override bool IsValid(object args)
    {
        return true;
    }

    public override void Attach (MHScreen screen, object args)
    {
        // An unset pref reads as 0, so only the first launch publishes tracking; the flag is
        // stored before publishing.
        if ((int) MHPlayerPrefs.GetPref (PrefType.INT, firstAppKey, 0) == 0) 
        {
            MHPlayerPrefs.SetPref (PrefType.INT, firstAppKey, 1);
            EventBus.Instance.Publish (new NavigationChannelTournament.FirstAppOpenTracking ());
        }

        AttachDefaultScreen ();

	}

    public virtual void AttachDefaultScreen()
    {
        eventBus.Publish(new NavigationChannel.Open(new ApplicationStartMetaScreen()));
    }

    public override void Resume (object args)
    {
        if (args is MHScreen) 
        {
            Logger.Info ("ApplicationRootNode open custom screen");
            eventBus.Publish (new NavigationChannel.Open (args as MHScreen));
        }
        else 
        {
            Logger.Info ("ApplicationRootNode open default ApplicationStartMetaScreen");
            // Attach ignores its arguments, so this repeats the first-launch check and opens the
            // default screen.
            Attach(null, null);
        }
	}

    public override void Deattach (MHScreen screen, object args)
    {
	}

	public override string GetFeatureSlug()
	{
		return "application_root";
	}
}
