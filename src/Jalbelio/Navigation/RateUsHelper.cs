/*
 * RateHelper keeps one boolean player pref recording whether the rate modal has been shown.
 * RateUsNode uses it to decide whether navigation may open that modal. An explicit bool argument
 * decides on its own. Otherwise the RateUsScreenLorroVel module must exist and be enabled, and the
 * pref must still be false. Attaching skips both transitions and attaches the RateUs resource as a
 * modal.
 */
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using Jalbelio.Analytics;
using AlraVex;
using UnityEngine;

public class RateHelper : MonoBehaviour
{
    private static string alreadyShownRateModalPrefsKey= "alreadyShownRateModalPrefsKey";

    public enum RateModalType
    {
        likeUs,
        rateUs
    }

    public static bool WasRateModalShown()
    {
        // Returns false when the key has never been written.
        return (bool)MHPlayerPrefs.GetPref(PrefType.BOOL, alreadyShownRateModalPrefsKey, false );
    }

    public static void SetRateModalShown(bool wasShown)
    {
        MHPlayerPrefs.SetPref(PrefType.BOOL, alreadyShownRateModalPrefsKey, wasShown );
    }

    


}

namespace Jalbelio.Navigation
{
    public class RateUsNode :Node
	{
        public override bool IsValid(object args)
        {
            // A bool argument forces the result either way, whatever the module or the pref say.
            if (args is bool)
            {
                return (bool)args;
            }

            RateUsScreenLorroVel module = GetLorroVel<RateUsScreenLorroVel>();

            // A missing module and a disabled module both block the modal.
            if (module == null || !module.enabled.AsBool)
            {
                return false;
            }

            return !RateHelper.WasRateModalShown();
        }

        public override void Attach(MHScreen screen, object args)
        {           
            // Both transitions are skipped, so the modal appears without node enter or exit
            // animations.
            this.ignoreEnterTransition = true;
            this.ignoreExitTransition = true;

            AttachModalWithCallback(GetResourceSlug("RateUs"), screen );
        }

        public override void Deattach(MHScreen screen, object args)
        {
        }

        public override string GetFeatureSlug()
        {
            return "RateUsModal";
        }

    }
}
