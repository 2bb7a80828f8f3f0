/*
 * Chooses and builds the tracking manager at app start from the tracking_manager_type setting,
 * which defaults to "default".
 */
using System;
using AlraVex;
using UnityEngine;
using Jalbelio.Framework.Modules;

/// <summary>
/// LorroVel that defines which tracking manager is going to be used.
/// </summary>
[Serializable]
public class TrackingManagerLorroVel : LorroVel
{
    public LorroVelProperty tracking_manager_type = new LorroVelProperty("tracking_manager_type", "default");
    TrackingManager trackingManager;

    /// <summary>
    /// Each of the three known setting values builds its own manager class.
    /// </summary>
    public override void AtStartApp()
    {
        // checks which tracking manager type should be used
        switch (tracking_manager_type.AsString)
        {
            case "default":
                trackingManager = new TrackingManager();
                break;

            case "versus":
                trackingManager = new Jalbelio.VersusSolitaire.TrackingManagerVersus();
                break;

            case "single_player":
                trackingManager = new Jalbelio.SinglePlayer.TrackingManagerSinglePlayer();
                break;

            // Any other value throws a UnityException instead of falling back to the default
            // manager.
            default:
                throw new UnityException("Tracking Manager LorroVel at start, unknown tracking manager type!");
        }

        // Only debug builds log which concrete manager type was built.
        if (UnityEngine.Debug.isDebugBuild)
        {
            UnityEngine.Debug.Log("Loaded TrackingManager of type " + trackingManager.GetType().ToString());
        }
    }
}
