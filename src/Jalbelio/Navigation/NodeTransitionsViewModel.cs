using System;
using System.Collections.Generic;
using DG.Tweening;
using Jalbelio.Base;
using Jalbelio.Events;
using UnityEngine;

namespace Jalbelio.Navigation
{
    /// <summary>
    /// On the UI root: plays the screens' enter and exit transitions (a fade of the modal) and runs
    /// the callbacks waiting for the transitions under way to end. Announced as a sticky provider.
    /// </summary>
    public class NodeTransitionsViewModel : MHBehaviour
    {
        public float transitionTime = 0.25f;

        readonly List<Tween> running = new List<Tween>();
        readonly List<Action> callbacks = new List<Action>();

        void Awake()
        {
            eventBus.Publish(new StickyChannel.ProviderRequestAsync<NodeTransitionsViewModel>(this));
        }

        public void Play(CanvasGroup group, bool enter, Action done)
        {
            group.alpha = enter ? 0f : 1f;
            Tween tween = null;
            tween = group.DOFade(enter ? 1f : 0f, transitionTime).OnComplete(() =>
            {
                running.Remove(tween);
                done();
                if (running.Count == 0)
                {
                    Action[] waiting = callbacks.ToArray();
                    callbacks.Clear();
                    foreach (Action callback in waiting)
                    {
                        callback();
                    }
                }
            });
            running.Add(tween);
        }

        /// <summary>
        /// Runs the callback once no transition is under way (at once if none is).
        /// </summary>
        public void AddCallbackToCurrentTransition(Action callback)
        {
            if (running.Count == 0)
            {
                callback();
            }
            else
            {
                callbacks.Add(callback);
            }
        }

        /// <summary>
        /// Ends the transitions under way and drops the waiting callbacks.
        /// </summary>
        public void ForceClear()
        {
            callbacks.Clear();
            foreach (Tween tween in running.ToArray())
            {
                tween.Complete();
            }
        }
    }
}
