// Stand-in for DOTween's static DOTween class (DG.Tweening), written for this project to run the game under .NET.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Creates tweens and sequences and controls them by id or target. Nothing needs initialising:
    /// Init and SetTweensCapacity do nothing.
    /// </summary>
    public static class DOTween
    {
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
        }

        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
        }

        // ---- creation ----

        public static Sequence Sequence()
        {
            return Start(new Sequence());
        }

        internal static T Start<T>(T t) where T : Tween
        {
            t.isPlaying = true;
            TweenManager.Add(t);
            return t;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Start(new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Start(new ValueTweener<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t)));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Start(new ValueTweener<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped));
        }

        // ---- control by id or target ----

        static bool IsTarget(Tween t, object target)
        {
            return t.target != null && (ReferenceEquals(t.target, target) || t.target.Equals(target));
        }

        static int ForEach(Predicate<Tween> match, Action<Tween> action)
        {
            int count = 0;
            foreach (Tween t in TweenManager.Active())
            {
                if (!match(t))
                    continue;
                action(t);
                count++;
            }
            return count;
        }

        public static int Kill(object target) { return ForEach(t => IsTarget(t, target), t => t.DoKill(false)); }
        public static int Restart(object target, object id) { return ForEach(t => IsTarget(t, target) && id.Equals(t.id), t => t.DoRestart(true)); }

        /// <summary>
        /// The live tweens with that id; an empty list (not null) when there is none.
        /// </summary>
        public static List<Tween> TweensById(object id)
        {
            return TweenManager.Active().FindAll(t => id.Equals(t.id));
        }
    }
}
