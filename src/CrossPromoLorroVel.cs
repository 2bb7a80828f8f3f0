/*
 * Creates a cross-promo manager and then a referral tracker when the app starts, throwing a
 * UnityException if either reference is null.
 */
using UnityEngine;
using Velnodor.AdSDK;

public class CrossPromoLorroVel : LorroVel
{

    // Module MAIN variables
    private MHCrossPromoManager xPromoManager;

    /// <summary>
    /// Assigned only in AtStartApp, after the cross-promo manager, so it stays null until that
    /// override runs.
    /// </summary>
    private ReferralTracker referralTracker;




    // LIFECYCLE
    public override void AtStartApp()
    {
        // Xpromo handling
        xPromoManager = new MHCrossPromoManager();

        if (xPromoManager == null)
        {
            throw new UnityEngine.UnityException("Could not create MHCrossPromoManager!");
        }

        referralTracker = new ReferralTracker();
        if (referralTracker == null)
        {
            throw new UnityEngine.UnityException("Could not create ReferralTracker!");
        }
    }
}
