// Stand-in for DOTween's TweenExtensions (DG.Tweening), written for this project to run the game under .NET:
// controlling and asking a tween. Calls on a killed tween do nothing.

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Complete(this Tween t) { if (t != null) t.DoComplete(); }

        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.DoPause(); return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.DoPlay(); return t; }
        public static void PlayBackwards(this Tween t) { if (t != null && !t.killed) { t.isBackwards = true; t.DoPlay(); } }
        public static void PlayForward(this Tween t) { if (t != null && !t.killed) { t.isBackwards = false; t.DoPlay(); } }
        public static void Restart(this Tween t, bool includeDelay = true) { if (t != null) t.DoRestart(includeDelay); }
        public static void Rewind(this Tween t, bool includeDelay = true) { if (t != null) t.DoRewind(includeDelay); }

        public static bool IsActive(this Tween t) { return t != null && !t.killed; }
        public static bool IsPlaying(this Tween t) { return t != null && !t.killed && t.isPlaying; }
    }
}
