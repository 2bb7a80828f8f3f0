// Part of the stand-in for Unity's engine, written for this project to run the game under .NET:
// running coroutines on the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandIn
{
    /// <summary>
    /// Keeps the coroutines started through MonoBehaviour.StartCoroutine. Each one runs up to its
    /// first yield at once. Each later Resume steps those whose wait is over and then drops the
    /// finished ones. A coroutine that yielded another running coroutine is never picked by Resume;
    /// it is stepped from that coroutine's Finish instead.
    /// </summary>
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (owner.isDestroyed || owner.owner == null || !owner.owner.inScene || !owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner.owner == null ? "?" : owner.owner.name) + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            running.Add(c);
            c.Step();
            return c;
        }

        internal static void Stop(Coroutine routine)
        {
            if (routine != null && !routine.finished)
                routine.Finish();
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
                if (ReferenceEquals(c.owner, owner) && !c.finished)
                    c.Finish();
        }

        /// <summary>
        /// Resumes every coroutine whose wait is over: after Update those not waiting for the end of
        /// the frame, at the end of the frame those that are.
        /// </summary>
        internal static void Resume(bool endOfFramePhase)
        {
            foreach (Coroutine c in running.ToArray())
                if (!c.finished && c.IsReady(endOfFramePhase))
                    c.Step();
            running.RemoveAll(c => c.finished);
        }

        internal static void Clear()
        {
            foreach (Coroutine c in running)
                c.finished = true;
            running.Clear();
        }
    }
}

namespace UnityEngine
{
    using UnityStandIn;

    /// <summary>
    /// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what the
    /// top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { NextFrame, Seconds, EndOfFrame, Other }

        internal readonly MonoBehaviour owner;
        internal bool finished;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly List<Coroutine> waiters = new List<Coroutine>();
        Wait wait;
        double until;
        int stepFrame;
        int endOfFrameTarget;
        Coroutine awaited;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool IsReady(bool endOfFramePhase)
        {
            int frame = Time.frameCount;
            switch (wait)
            {
                case Wait.NextFrame:
                    return !endOfFramePhase && frame > stepFrame;
                case Wait.Seconds:
                    return !endOfFramePhase && frame > stepFrame && Time.timeValue + 1e-5 >= until;
                case Wait.EndOfFrame:
                    return endOfFramePhase && frame >= endOfFrameTarget;
                default:
                    return false;
            }
        }

        internal void Step()
        {
            stepFrame = Time.frameCount;
            awaited = null;
            while (!finished)
            {
                if (stack.Count == 0)
                {
                    Finish();
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (finished)
                    return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                SetWait(y);
                return;
            }
        }

        void SetWait(object y)
        {
            if (y is WaitForSeconds w)
            {
                wait = Wait.Seconds;
                // The wait is counted on the simulated clock, which has no time scale here.
                // Unity's WaitForSeconds counts scaled time.
                until = Time.timeValue + w.seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                wait = Wait.EndOfFrame;
                bool sameFrame = Engine.phase != FramePhase.Idle && Engine.phase < FramePhase.EndOfFrame;
                endOfFrameTarget = sameFrame ? Time.frameCount : Time.frameCount + 1;
            }
            else if (y is Coroutine other && !other.finished && !ReferenceEquals(other, this))
            {
                wait = Wait.Other;
                awaited = other;
                other.waiters.Add(this);
            }
            else
            {
                wait = Wait.NextFrame;
            }
        }

        internal void Finish()
        {
            if (finished)
                return;
            finished = true;
            stack.Clear();
            Coroutine[] toResume = waiters.ToArray();
            waiters.Clear();
            foreach (Coroutine w in toResume)
                if (!w.finished && ReferenceEquals(w.awaited, this))
                    w.Step();
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
