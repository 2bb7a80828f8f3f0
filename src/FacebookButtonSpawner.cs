using Jalbelio;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.MHResources;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows in itself the Facebook button that fits the player, taken from the pool (the main menu's
/// MainMenuExtras/FacebookLogin, or FacebookLogout when signed in): pressing it logs in or out.
/// </summary>
public class FacebookButtonSpawner : MHBehaviour
{
    FacebookManager facebook;
    GameObject button;

    void Start()
    {
        base.Start();
        eventBus.AddListener<StickyChannel.ProviderRequestAsync<FacebookManager>>(this, e => facebook = e.instance);
        eventBus.AddListener<FacebookChannel.Login>(this, e => ShowButton());
        eventBus.AddListener<FacebookChannel.Logout>(this, e => ShowButton());
        ShowButton();
    }

    void ShowButton()
    {
        if (button != null)
        {
            button.GetComponent<IPoolRelease>().ReleaseObject();
        }
        bool signedIn = facebook.isLoggedInAndHasData();
        button = PoolManager.SpawnObject(ResourceLoader.LoadPrefab("MainMenuExtras", signedIn ? "FacebookLogout" : "FacebookLogin"));
        button.transform.SetParent(transform, false);
        button.GetComponent<Button>().onClick.AddListener(() =>
        {
            eventBus.Publish(new FacebookChannel.FacebookButtonPressed(signedIn));
            if (signedIn)
            {
                facebook.Logout();
            }
            else
            {
                facebook.Login();
            }
        });
    }

    void OnDestroy()
    {
        eventBus.RemoveAllListeners(this);
    }
}
