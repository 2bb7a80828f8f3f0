// Stand-in for the AppLovin SDK's AppLovin class and the game's AppLovinManager over it, written for
// this project: there is never an ad to show. A shown interstitial answers the listener object, a
// frame later, with LOADINTERFAILED, as the SDK does when it has none loaded.
using System.Collections;
using UnityEngine;

public static class AppLovin
{
    static string listenerName;

    public static void SetUnityAdListener(string gameObjectName)
    {
        listenerName = gameObjectName;
    }

    public static void ShowInterstitial()
    {
        Debug.Log("AppLovin: no interstitial to show");
        GameObject listener = listenerName == null ? null : GameObject.Find(listenerName);
        MonoBehaviour host = listener == null ? null : listener.GetComponent<MonoBehaviour>();
        if (host != null)
        {
            host.StartCoroutine(Answer(listener, "LOADINTERFAILED"));
        }
    }

    public static void PreloadInterstitial()
    {
        Debug.Log("AppLovin: no interstitial to preload");
    }

    static IEnumerator Answer(GameObject listener, string ev)
    {
        yield return null;
        listener.SendMessage("onAppLovinEventReceived", ev);
    }
}

public class AppLovinManager
{
    public AppLovinManager()
    {
        AppLovin.PreloadInterstitial();
    }
}
