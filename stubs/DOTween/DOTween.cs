// Stand-in for DOTween's static DOTween class (DG.Tweening), written for this project to run the game under .NET.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public interface IDOTweenInit
    {
        IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
    }

    /// <summary>
    /// Creates tweens and sequences and controls them by id or target. Nothing needs initialising:
    /// Init only records its settings.
    /// </summary>
    public static class DOTween
    {
        sealed class Settings : IDOTweenInit
        {
            public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity)
            {
                return this;
            }
        }

        public static readonly string Version = "1.2-standin";
        public static bool useSafeMode = true;
        public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
        public static float timeScale = 1f;
        public static bool defaultRecyclable;
        public static AutoPlay defaultAutoPlay = AutoPlay.All;
        public static bool defaultAutoKill = true;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static UpdateType defaultUpdateType = UpdateType.Normal;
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

        public static Tweener To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
        {
            return Start(new ValueTweener<double>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Start(new ValueTweener<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t), (a, b) => a + b));
        }

        public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            return Start(new ValueTweener<long>(getter, setter, endValue, duration, (a, b, t) => (long)Math.Round(a + (b - a) * (double)t), (a, b) => a + b));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Start(new ValueTweener<Vector2>(getter, setter, endValue, duration, Vector2.LerpUnclamped, (a, b) => a + b));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Start(new ValueTweener<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Start(new ValueTweener<Color>(getter, setter, endValue, duration, Color.LerpUnclamped, (a, b) => a + b));
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(() => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration);
        }

        internal static Tweener Custom<T>(DOGetter<T> getter, DOSetter<T> setter, float duration, Func<T, float, T> value)
        {
            return Start(new ValueTweener<T>(getter, setter, duration, value));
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
        public static int Kill(object target, object id, bool complete = false) { return ForEach(t => Matches(t, target, id), t => t.DoKill(complete)); }
        public static int KillAll(bool complete = false) { return ForEach(t => true, t => t.DoKill(complete)); }
        public static int Play(object targetOrId) { return ForEach(t => Matches(t, targetOrId), t => t.DoPlay()); }
        public static int Play(object target, object id) { return ForEach(t => Matches(t, target, id), t => t.DoPlay()); }
        public static int PlayAll() { return ForEach(t => true, t => t.DoPlay()); }
        public static int PlayForward(object targetOrId) { return ForEach(t => Matches(t, targetOrId), t => { t.isBackwards = false; t.DoPlay(); }); }
        public static int PlayBackwards(object targetOrId) { return ForEach(t => Matches(t, targetOrId), t => { t.isBackwards = true; t.DoPlay(); }); }
        public static int Pause(object targetOrId) { return ForEach(t => Matches(t, targetOrId), t => t.DoPause()); }
        public static int PauseAll() { return ForEach(t => true, t => t.DoPause()); }
        public static int TogglePause(object targetOrId) { return ForEach(t => Matches(t, targetOrId), t => { if (t.isPlaying) t.DoPause(); else t.DoPlay(); }); }
        public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1f) { return ForEach(t => Matches(t, targetOrId), t => t.DoRestart(includeDelay, changeDelayTo)); }
        public static int Restart(object target, object id, bool includeDelay = true, float changeDelayTo = -1f) { return ForEach(t => Matches(t, target, id), t => t.DoRestart(includeDelay, changeDelayTo)); }
        public static int RestartAll(bool includeDelay = true) { return ForEach(t => true, t => t.DoRestart(includeDelay, -1f)); }
        public static int Rewind(object targetOrId, bool includeDelay = true) { return ForEach(t => Matches(t, targetOrId), t => t.DoRewind(includeDelay, true)); }
        public static int Complete(object targetOrId, bool withCallbacks = false) { return ForEach(t => Matches(t, targetOrId), t => t.DoComplete(withCallbacks)); }
        public static int CompleteAll(bool withCallbacks = false) { return ForEach(t => true, t => t.DoComplete(withCallbacks)); }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            return TweenManager.Active().Exists(t => Matches(t, targetOrId) && (!alsoCheckIfIsPlaying || t.isPlaying));
        }

        public static int TotalPlayingTweens()
        {
            return TweenManager.Active().FindAll(t => t.isPlaying).Count;
        }

        public static List<Tween> PlayingTweens()
        {
            return TweenManager.Active().FindAll(t => t.isPlaying);
        }

        public static List<Tween> PausedTweens()
        {
            return TweenManager.Active().FindAll(t => !t.isPlaying);
        }

        /// <summary>
        /// The live tweens with that id; an empty list (not null) when there is none.
        /// </summary>
        public static List<Tween> TweensById(object id, bool playingOnly = false)
        {
            return TweenManager.Active().FindAll(t => (t.id != null && t.id.Equals(id) || id is string s && t.stringId == s) && (!playingOnly || t.isPlaying));
        }

        public static List<Tween> TweensByTarget(object target, bool playingOnly = false)
        {
            return TweenManager.Active().FindAll(t => t.target != null && t.target.Equals(target) && (!playingOnly || t.isPlaying));
        }

        public static void Clear(bool destroy = false)
        {
            TweenManager.Clear();
        }

        public static void ClearCachedTweens()
        {
        }

        public static int Validate()
        {
            return 0;
        }
    }
}
