using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalbelio.Base
{
    /// <summary>
    /// Runs work on the main thread for callers on other threads (the ad SDKs' callbacks). An action
    /// runs at the main thread's next frame. The first dispatch, made on the main thread, starts it.
    /// </summary>
    public class Loom : MonoBehaviour
    {
        static Loom current;
        static readonly List<Action> actions = new List<Action>();

        public static void DispatchToMainThread(Action action, bool waitUntilDone, bool queued)
        {
            if (current == null)
            {
                current = new GameObject("Loom").AddComponent<Loom>();
            }
            lock (actions)
            {
                actions.Add(action);
            }
        }

        void Update()
        {
            Action[] due;
            lock (actions)
            {
                due = actions.ToArray();
                actions.Clear();
            }
            foreach (Action action in due)
            {
                action();
            }
        }
    }
}
