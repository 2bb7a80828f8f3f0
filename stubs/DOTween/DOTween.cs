// Stand-in for DOTween's static DOTween class (DG.Tweening), written for this project to run the game under .NET.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public interface IDOTweenInit
    {
    }

    /// <summary>
    /// Creates tweens and sequences and controls them by id or target. Nothing needs initialising:
    /// Init only records its settings.
    /// </summary>
    public static class DOTween
    {
        sealed class Settings : IDOTweenInit
        {
        }

        public static bool useSafeMode = true;
        public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
        public static float timeScale = 1f;
        public static bool defaultRecyclable;
        public static AutoPlay defaultAutoPlay = AutoPlay.All;
        public static bool defaultAutoKill = true;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultTimeScaleIndependent;

        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (recycleAllByDefault.HasValue)
                defaultRecyclable = recycleAllByDefault.Value;
            if (useSafeMode.HasValue)
                DOTween.useSafeMode = useSafeMode.Value;
            if (logBehaviour.HasValue)
                DOTween.logBehaviour = logBehaviour.Value;
            return new Settings();
        }

        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
        }

        // ---- creation ----

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            s.isPlaying = defaultAutoPlay == AutoPlay.All || defaultAutoPlay == AutoPlay.AutoPlaySequences;
            TweenManager.Add(s);
            return s;
        }

        internal static Tweener Start<T>(ValueTweener<T> t)
        {
            t.isPlaying = defaultAutoPlay == AutoPlay.All || defaultAutoPlay == AutoPlay.AutoPlayTweeners;
            TweenManager.Add(t);
            return t;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Start(new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Start(new ValueTweener<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t), (a, b) => a + b));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Start(new ValueTweener<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b));
        }

        // ---- control by id or target ----

        static bool Matches(Tween t, object targetOrId)
        {
            if (targetOrId == null)
                return false;
            if (t.target != null && (ReferenceEquals(t.target, targetOrId) || t.target.Equals(targetOrId)))
                return true;
            if (t.id != null && t.id.Equals(targetOrId))
                return true;
            if (targetOrId is string s && t.stringId == s)
                return true;
            return targetOrId is int i && t.intId == i && i != -999;
        }

        static bool Matches(Tween t, object target, object id)
        {
            bool targetOk = t.target != null && (ReferenceEquals(t.target, target) || t.target.Equals(target));
            bool idOk = (t.id != null && t.id.Equals(id)) || (id is string s && t.stringId == s) || (id is int i && t.intId == i);
            return targetOk && idOk;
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

        public static int Kill(object targetOrId, bool complete = false) { return ForEach(t => Matches(t, targetOrId), t => t.DoKill(complete)); }
        public static int Restart(object target, object id, bool includeDelay = true, float changeDelayTo = -1f) { return ForEach(t => Matches(t, target, id), t => t.DoRestart(includeDelay, changeDelayTo)); }

        /// <summary>
        /// The live tweens with that id; an empty list (not null) when there is none.
        /// </summary>
        public static List<Tween> TweensById(object id, bool playingOnly = false)
        {
            return TweenManager.Active().FindAll(t => (t.id != null && t.id.Equals(id) || id is string s && t.stringId == s) && (!playingOnly || t.isPlaying));
        }
    }
}
