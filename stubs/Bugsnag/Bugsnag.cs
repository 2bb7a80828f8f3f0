// Stand-in for the Bugsnag SDK's Bugsnag class, written for this project: it sends no report; it keeps
// and logs the metadata it is given, tab by tab.
using System.Collections.Generic;
using UnityEngine;

public static class Bugsnag
{
    public static readonly Dictionary<string, Dictionary<string, string>> Tabs = new Dictionary<string, Dictionary<string, string>>();

    public static void AddToTab(string tabName, string attributeName, string attributeValue)
    {
        if (!Tabs.ContainsKey(tabName))
        {
            Tabs[tabName] = new Dictionary<string, string>();
        }
        Tabs[tabName][attributeName] = attributeValue;
        Debug.Log("Bugsnag " + tabName + "." + attributeName + " = " + attributeValue);
    }
}
