using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Jalbelio.Base
{
    /// <summary>
    /// Runs work on the main thread for callers on other threads (the ad SDKs' callbacks). An action
    /// runs at once when dispatched from the main thread unless queued is set, else at the main
    /// thread's next frame; waitUntilDone holds a caller on another thread until it ran. The first
    /// dispatch, made on the main thread, starts it.
    /// </summary>
    public class Loom : MonoBehaviour
    {
        static Loom current;
        static int mainThread;
        static readonly List<Action> actions = new List<Action>();

        public static void DispatchToMainThread(Action action, bool waitUntilDone, bool queued)
        {
            if (current == null)
            {
                mainThread = Thread.CurrentThread.ManagedThreadId;
                current = new GameObject("Loom").AddComponent<Loom>();
            }
            bool onMainThread = Thread.CurrentThread.ManagedThreadId == mainThread;
            if (onMainThread && !queued)
            {
                action();
                return;
            }
            ManualResetEventSlim done = new ManualResetEventSlim();
            lock (actions)
            {
                actions.Add(() => { try { action(); } finally { done.Set(); } });
            }
            if (waitUntilDone && !onMainThread)
            {
                done.Wait();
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
