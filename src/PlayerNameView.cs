/*
 * Shows a player's first name in a UI Text and keeps it current. AttachModel writes the name at
 * once, then listens on the player's bus for string PropertyUpdate events named "name". Listeners
 * are removed on destroy and on pool release. Release also clears the model and the text, so the
 * pooled view can be attached to another player.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using static Jalbelio.Events.PrivateChannel;
using AlraVex;
using UnityEngine;
using UnityEngine.UI;

public class PlayerNameView : MHBehaviour, IPoolRelease
{
    /// <summary>
    /// Null until AttachModel runs and again after ReleaseObject, which is why the listener helpers
    /// check it.
    /// </summary>
    private Player playerModel;
    [SerializeField] private Text playerName;

    public void AttachModel(Player player)
    {
	    playerModel = player;
	    SetPlayerName(player.GetFirstName());
	    AttachListeners();
    }

    private void AttachListeners()
    {
        if (playerModel != null)
        {
            playerModel.myBus.AddListener<PropertyUpdate<string>>(this, AtPlayerPropertyStringChanged);
        }
    }

    private void DetachListeners()
    {
        if (playerModel != null)
        {
	        playerModel.myBus.RemoveAllListeners(this);
        }
    }

    private void OnDestroy()
    {
        DetachListeners();
    }


    private void AtPlayerPropertyStringChanged(PropertyUpdate<string> e)
    {
        // Other string properties such as "avatar" share this event type and are ignored here.
        if (e.name == "name")
        {
	        SetPlayerName(e.newValue);
        }
    }

    private void SetPlayerName(string name)
    {
        if (playerName != null)
        {
            playerName.text = name;
        }
    }
    
	/// <summary>
	/// Detaches first, while playerModel still points at the bus the listeners were added to.
	/// </summary>
	public void ReleaseObject()
	{
		DetachListeners();

		playerModel = null;
        playerName.text = string.Empty;
	}
}
