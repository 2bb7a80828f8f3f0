// Stand-in for DOTween's Tween and Tweener (DG.Tweening), written for this project to run the game under .NET.
// Tweens run on the simulated clock of UnityStandIn.PlayerLoop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>
    /// A timed animation: an optional delay, then loops of `duration` seconds. It plays at creation
    /// (unless paused) and is killed when complete, unless autoKill is off.
    /// </summary>
    public abstract class Tween
    {
        // Positions within this much of a boundary count as on it (frame times are sums of floats).
        internal const float Epsilon = 1e-5f;

        public object id;
        public object target;
        public bool isBackwards;
        public TweenCallback onPlay;
        public TweenCallback onStepComplete;
        public TweenCallback onComplete;

        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal Sequence sequenceParent;
        internal bool autoKill = true;

        internal bool killed;
        internal bool isPlaying;
        internal bool isComplete;
        internal bool startupDone;
        internal float elapsedDelay;
        internal float position;
        internal int completedLoops;

        internal float FullPosition
        {
            get { return completedLoops * duration + position; }
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        /// <summary>
        /// Reads start values (first time the tween is reached).
        /// </summary>
        internal abstract void Startup();

        /// <summary>
        /// Sets the tweened values for a position inside a loop (withCallbacks: callbacks crossed may
        /// fire).
        /// </summary>
        internal abstract void Apply(float loopPosition, int loopIndex, bool withCallbacks);

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        /// <summary>
        /// Advances a top-level tween by dt seconds.
        /// </summary>
        internal void Advance(float dt)
        {
            if (killed || !isPlaying)
                return;
            if (isBackwards)
            {
                GotoPosition(FullPosition - dt, true);
                return;
            }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                    return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            GotoPosition(FullPosition + dt, true);
        }

        /// <summary>
        /// Moves to a position (all loops counted), applying values and firing callbacks crossed.
        /// </summary>
        internal void GotoPosition(float to, bool withCallbacks)
        {
            if (killed)
                return;
            if (!startupDone)
            {
                startupDone = true;
                try
                {
                    Startup();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
            float full = FullDuration;
            if (to < Epsilon)
                to = 0f;
            if (to > full - Epsilon)
                to = full;
            bool forward = to >= FullPosition;
            int previousLoops = completedLoops;

            int newLoops;
            float newPosition;
            if (duration <= 0f)
            {
                newLoops = loops < 0 ? previousLoops + 1 : loops;
                newPosition = 0f;
            }
            else
            {
                double q = to / duration;
                double whole = Math.Round(q);
                if (Math.Abs(q - whole) * duration < Epsilon)
                    q = whole;
                newLoops = (int)Math.Floor(q);
                newPosition = Math.Max(0f, to - newLoops * duration);
                if (loops >= 0 && newLoops >= loops)
                {
                    newLoops = loops;
                    newPosition = duration;
                }
            }

            if (forward && withCallbacks)
            {
                for (int i = previousLoops; i < newLoops && !killed; i++)
                {
                    bool last = loops >= 0 && i == loops - 1;
                    if (i != previousLoops || position < duration || duration <= 0f)
                        SafeApply(duration, i, withCallbacks);
                    if (last)
                        break;
                    completedLoops = i + 1;
                    position = 0f;
                    Fire(onStepComplete);
                }
            }
            if (killed)
                return;
            completedLoops = newLoops;
            position = newPosition;
            bool ended = loops >= 0 && completedLoops >= loops;
            SafeApply(ended ? duration : position, ended ? Math.Max(0, loops - 1) : completedLoops, withCallbacks);

            if (ended && forward && !isComplete)
            {
                isComplete = true;
                isPlaying = false;
                if (withCallbacks)
                {
                    Fire(onStepComplete);
                    Fire(onComplete);
                }
                if (sequenceParent == null && !killed && autoKill)
                    Kill();
            }
            else if (!ended)
            {
                isComplete = false;
                if (!forward && to <= 0f && isBackwards && sequenceParent == null)
                    isPlaying = false;
            }
        }

        void SafeApply(float loopPosition, int loopIndex, bool withCallbacks)
        {
            try
            {
                Apply(loopPosition, loopIndex, withCallbacks);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                Kill();
            }
        }

        /// <summary>
        /// The eased progress (0 to 1) for a position inside a loop: Linear, else OutQuad.
        /// </summary>
        internal float Progress(float loopPosition)
        {
            float t = duration <= 0f ? 1f : loopPosition / duration;
            // Only two curves exist here, and any Ease other than Linear is treated as OutQuad;
            // DOTween gives each Ease value its own curve.
            return ease == Ease.Linear ? t : 1f - (float)Math.Pow(1 - t, 2);
        }

        // ---- control, used by TweenExtensions ----

        internal void DoPlay()
        {
            if (killed || isPlaying)
                return;
            if (isComplete && !isBackwards)
                return;
            if (isBackwards && FullPosition <= 0f)
                return;
            isPlaying = true;
            Fire(onPlay);
        }

        internal void DoPause()
        {
            if (!killed)
                isPlaying = false;
        }

        internal virtual void DoRewind(bool includeDelay)
        {
            if (killed)
                return;
            isPlaying = false;
            isComplete = false;
            completedLoops = 0;
            position = 0f;
            if (startupDone)
                SafeApply(0f, 0, false);
            if (includeDelay)
                elapsedDelay = 0f;
        }

        internal void DoRestart(bool includeDelay)
        {
            if (killed)
                return;
            DoRewind(includeDelay);
            isBackwards = false;
            isPlaying = true;
            Fire(onPlay);
        }

        internal void DoComplete()
        {
            if (killed || loops < 0)
                return;
            if (!isComplete)
            {
                elapsedDelay = delay;
                bool wasBackwards = isBackwards;
                isBackwards = false;
                GotoPosition(FullDuration, true);
                isBackwards = wasBackwards;
            }
        }

        internal void DoKill(bool complete)
        {
            if (killed)
                return;
            if (complete)
                DoComplete();
            if (!killed)
                Kill();
        }

        void Kill()
        {
            killed = true;
            isPlaying = false;
        }
    }

    /// <summary>
    /// A tween of one value between its start and an end value.
    /// </summary>
    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T endValue;
        T startValue;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = Math.Max(0f, duration);
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(float loopPosition, int loopIndex, bool withCallbacks)
        {
            if (target is UnityEngine.Object o && o == null)
            {
                killed = true;
                isPlaying = false;
                return;
            }
            setter(lerp(startValue, endValue, Progress(loopPosition)));
        }
    }

    /// <summary>
    /// The running top-level tweens, advanced once a frame by UnityStandIn.PlayerLoop.
    /// </summary>
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.sequenceParent != null)
                    continue;
                if (t.target is UnityEngine.Object o && o == null)
                {
                    t.DoKill(false);
                    continue;
                }
                t.Advance(deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static List<Tween> Active()
        {
            return tweens.FindAll(t => !t.killed);
        }

        internal static void Clear()
        {
            foreach (Tween t in tweens)
                t.killed = true;
            tweens.Clear();
        }
    }
}
