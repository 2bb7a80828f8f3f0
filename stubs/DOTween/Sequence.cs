// Stand-in for DOTween's Sequence (DG.Tweening), written for this project to run the game under .NET.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// A timeline of nested tweens, intervals and callbacks. Nested tweens are driven by the sequence;
    /// a callback runs when the sequence's position reaches its time.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal float time;
            internal Tween tween;
            internal TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastPosition = -1f;
        int lastLoop;

        internal void Add(float time, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                if (tween.sequenceParent != null || tween.killed)
                {
                    UnityEngine.Debug.LogWarning("DOTween: a tween can be nested only once, and not after being killed.");
                    return;
                }
                tween.sequenceParent = this;
                tween.isPlaying = true;
                TweenManager.Remove(tween);
                if (tween.loops < 0)
                    tween.loops = 1;
            }
            int index = items.Count;
            while (index > 0 && items[index - 1].time > time)
                index--;
            items.Insert(index, new Item { time = time, tween = tween, callback = callback });
            if (tween != null)
                duration = Math.Max(duration, time + tween.delay + tween.FullDuration);
            else
                duration = Math.Max(duration, time);
        }

        // Unlike DOTween, where these are extension methods, they are members here, so that they are
        // found without "using DG.Tweening;" (AlraVex/EndGameManager.cs calls them that way).

        public Sequence Append(Tween t)
        {
            if (t != null)
                Add(duration, t, null);
            return this;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t != null)
                Add(atPosition, t, null);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += Math.Max(0f, interval);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            if (callback != null)
                Add(duration, null, callback);
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float loopPosition, int loopIndex, bool withCallbacks)
        {
            float pos = loopPosition;
            if (loopIndex != lastLoop)
            {
                lastLoop = loopIndex;
                lastPosition = -1f;
            }
            bool forward = pos >= lastPosition;
            List<Item> ordered = new List<Item>(items);
            if (!forward)
                ordered.Reverse();
            float previous = lastPosition;
            lastPosition = pos;
            foreach (Item item in ordered)
            {
                if (killed)
                    return;
                if (item.callback != null)
                {
                    if (forward && withCallbacks && item.time > previous + Epsilon && item.time <= pos + Epsilon)
                        Fire(item.callback);
                    continue;
                }
                Tween t = item.tween;
                if (t.killed)
                    continue;
                float local = pos - item.time - t.delay;
                if (local < 0f && !t.startupDone)
                    continue;
                if (local < 0f && !forward && t.FullPosition <= 0f)
                    continue;
                t.GotoPosition(local, forward && withCallbacks);
            }
        }

        internal override void DoRewind(bool includeDelay)
        {
            base.DoRewind(includeDelay);
            lastPosition = -1f;
            lastLoop = 0;
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Tween t = items[i].tween;
                if (t != null && !t.killed && t.startupDone)
                {
                    t.GotoPosition(0f, false);
                    t.isComplete = false;
                }
            }
        }
    }
}
