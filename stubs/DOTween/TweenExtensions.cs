// Stand-in for DOTween's TweenExtensions (DG.Tweening), written for this project to run the game under .NET:
// controlling and asking a tween. Calls on a killed tween do nothing.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Complete(this Tween t) { Complete(t, false); }
        public static void Complete(this Tween t, bool withCallbacks) { if (t != null) t.DoComplete(true); }
        public static void Flip(this Tween t) { if (t != null && !t.killed) t.isBackwards = !t.isBackwards; }
        public static void ForceInit(this Tween t) { if (t != null && !t.killed && !t.startupDone) { t.startupDone = true; t.Startup(); } }

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || t.killed)
                return;
            t.elapsedDelay = t.delay;
            t.GotoPosition(to, false);
            if (andPlay)
                t.DoPlay();
            else
                t.isPlaying = false;
        }

        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.DoPause(); return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.DoPlay(); return t; }
        public static void PlayBackwards(this Tween t) { if (t != null && !t.killed) { t.isBackwards = true; t.DoPlay(); } }
        public static void PlayForward(this Tween t) { if (t != null && !t.killed) { t.isBackwards = false; t.DoPlay(); } }
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f) { if (t != null) t.DoRestart(includeDelay, changeDelayTo); }
        public static void Rewind(this Tween t, bool includeDelay = true) { if (t != null) t.DoRewind(includeDelay, true); }
        public static void SmoothRewind(this Tween t) { Rewind(t); }
        public static void TogglePause(this Tween t) { if (t == null || t.killed) return; if (t.isPlaying) t.DoPause(); else t.DoPlay(); }

        public static int CompletedLoops(this Tween t) { return t == null ? 0 : t.completedLoops; }
        public static float Delay(this Tween t) { return t == null ? 0f : t.delay; }
        public static float Duration(this Tween t, bool includeLoops = true) { return t == null ? 0f : (includeLoops ? t.FullDuration : t.duration); }
        public static float Elapsed(this Tween t, bool includeLoops = true) { return t == null ? 0f : (includeLoops ? t.FullPosition : t.position); }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null)
                return 0f;
            float d = includeLoops ? t.FullDuration : t.duration;
            if (d <= 0f || float.IsInfinity(d))
                return d <= 0f ? 1f : 0f;
            return (includeLoops ? t.FullPosition : t.position) / d;
        }

        public static bool IsActive(this Tween t) { return t != null && !t.killed; }
        public static bool IsBackwards(this Tween t) { return t != null && t.isBackwards; }
        public static bool IsComplete(this Tween t) { return t != null && !t.killed && t.isComplete; }
        public static bool IsInitialized(this Tween t) { return t != null && !t.killed && t.startupDone; }
        public static bool IsPlaying(this Tween t) { return t != null && !t.killed && t.isPlaying; }
        public static int Loops(this Tween t) { return t == null ? 0 : t.loops; }

        /// <summary>
        /// A coroutine yield that waits until the tween is complete or killed.
        /// </summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitUntil(() => t == null || t.killed || t.isComplete);
        }

        public static CustomYieldInstruction WaitForKill(this Tween t)
        {
            return new WaitUntil(() => t == null || t.killed);
        }
    }
}
