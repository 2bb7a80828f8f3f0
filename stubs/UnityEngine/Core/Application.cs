// Stand-in for Unity's UnityEngine.Application, written for this project to run the game under .NET.
using System;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    /// <summary>
    /// The running player, with a data folder; OpenURL is recorded for the host
    /// (UnityStandIn.PlayerLoop.OpenedUrls).
    /// </summary>
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// UNITY_PERSISTENT_DATA_PATH when set, else the folder "persistent" beside the program;
        /// created when missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            PlayerLoop.openedUrls.Add(url);
        }
    }
}
