/*
 * Resets a pooled button before returning its object to the pool: it re-enables the button, drops
 * every click listener so old handlers cannot fire on reuse, and logs any exception instead of
 * rethrowing.
 */
using Jalbelio.Base;
using System;
using UnityEngine.UI;

public class FacebookButtonRecycler : MHBehaviour, IPoolRelease
{
    Button button;

    public void ReleaseObject()
    {
        try
        {
            // A destroyed Unity object compares equal to null here, so release stops early.
            if (this == null)
                return;

            if (button == null)
                button = GetComponent<Button>();

            if (button == null)
                return;

            button.interactable = true;
            button.onClick.RemoveAllListeners();
            PoolManager.ReleaseObject(this.gameObject);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
    }
}
