// Part of the stand-in for Unity's engine, written for this project to run the game under .NET:
// MonoBehaviour.Invoke and InvokeRepeating by method name on the simulated clock.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandIn
{
    internal static class Invokes
    {
        sealed class Entry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal float rate;
            internal int addedFrame;
            internal bool cancelled;
        }

        static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float delay, float rate)
        {
            entries.Add(new Entry
            {
                owner = owner,
                method = method,
                due = Time.timeValue + Mathf.Max(0f, delay),
                rate = rate,
                addedFrame = Time.frameCount
            });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in entries)
                if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method))
                    e.cancelled = true;
            entries.RemoveAll(e => e.cancelled);
        }

        /// <summary>
        /// Runs each due call once. A call whose object is inactive waits until it is active again.
        /// </summary>
        internal static void Run()
        {
            int frame = Time.frameCount;
            foreach (Entry e in entries.ToArray())
            {
                if (e.cancelled)
                    continue;
                if (e.owner.isDestroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (frame <= e.addedFrame || Time.timeValue + 1e-5 < e.due || !e.owner.gameObject.activeInHierarchy)
                    continue;
                if (e.rate < 0f)
                    e.cancelled = true;
                else
                    e.due += Mathf.Max(e.rate, 0.0001f);
                Lifecycle.CallByName(e.owner, e.method, null);
            }
            entries.RemoveAll(e => e.cancelled);
        }

        internal static void Clear()
        {
            entries.Clear();
        }
    }
}
