using UnityEngine;

/// <summary>
/// Where the game keeps its files on the device.
/// </summary>
public static class StoragePath
{
    public static string persistentDataPath
    {
        get { return Application.persistentDataPath; }
    }
}
