/*
 * Base class for card animations. Play, Stop, Release and AnimationCount do nothing until a
 * subclass overrides them.
 */
using UnityEngine;
using Jalbelio.Events;
using Jalbelio.Base;

namespace Jalbelio.CardAnimations
{
    public class CardAnimationPlayer : MHBehaviour
    {
        public delegate void AnimationFinishedEvent();
        public event AnimationFinishedEvent OnAnimationFinished;

        public virtual void Play() { }
        public virtual void Play(int index) { }
        public virtual void Stop() { }
        protected virtual void Release() { }

        /// <summary>
        /// Subclasses call this on completion. Release runs first, then the finished handlers fire
        /// once and are cleared, so each subscription lasts a single run.
        /// </summary>
        protected void Finished()
        {
            Release();
            if (OnAnimationFinished != null)
            {
                OnAnimationFinished();
            }
            OnAnimationFinished = null;
        }

        public virtual int AnimationCount()
        {
            return 0;
        }
    }
}
