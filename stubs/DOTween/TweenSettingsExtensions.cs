// Stand-in for DOTween's TweenSettingsExtensions (DG.Tweening), written for this project to run the game under .NET:
// chained settings and callbacks.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Only a string id is taken here; DOTween also accepts ids of other types.
        /// </summary>
        public static T SetId<T>(this T t, string stringId) where T : Tween { if (t != null) t.id = stringId; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }

        /// <summary>
        /// There is no LoopType overload here, so loops always restart, as with DOTween's default
        /// Restart type.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.startupDone)
                t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.sequenceParent == null)
            {
                t.delay = delay < 0f ? 0f : delay;
                t.elapsedDelay = 0f;
            }
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
    }
}
