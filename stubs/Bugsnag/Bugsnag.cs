// Stand-in for the Bugsnag SDK's Bugsnag class, written for this project: it sends no report; it logs
// the metadata it is given.
using UnityEngine;

public static class Bugsnag
{
    public static void AddToTab(string tabName, string attributeName, string attributeValue)
    {
        Debug.Log("Bugsnag " + tabName + "." + attributeName + " = " + attributeValue);
    }
}
