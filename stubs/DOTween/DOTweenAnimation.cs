// Stand-in for DOTween Pro's animation components (DOTweenAnimation, DOTweenPath), written for this project to
// run the game under .NET. They animate nothing visible: each makes a timed tween of its duration (with its
// delay, loops, id and callbacks) whose target is its GameObject.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening.Core
{
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public UnityEvent onStart = new UnityEvent();
        public UnityEvent onPlay = new UnityEvent();
        public UnityEvent onUpdate = new UnityEvent();
        public UnityEvent onStepComplete = new UnityEvent();
        public UnityEvent onComplete = new UnityEvent();
        public UnityEvent onTweenCreated = new UnityEvent();
        public UnityEvent onRewind = new UnityEvent();

        [NonSerialized]
        public Tween tween;

        public string id = "";
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public LoopType loopType = LoopType.Restart;
        public int loops = 1;
        public bool autoPlay = true;
        public bool autoKill = true;
        public bool isIndependentUpdate;
        public bool isActive = true;

        protected virtual void Awake()
        {
            if (isActive)
                CreateTween();
        }

        protected virtual void OnDestroy()
        {
            if (tween != null && tween.IsActive())
                tween.Kill();
            tween = null;
        }

        /// <summary>
        /// Makes the component's tween (killing the old one); it plays at once when autoPlay.
        /// </summary>
        public void CreateTween()
        {
            if (tween != null && tween.IsActive())
                tween.Kill();
            float progress = 0f;
            tween = DOTween.To(() => progress, v => progress = v, 1f, duration)
                .SetTarget(gameObject)
                .SetDelay(delay)
                .SetLoops(loops, loopType)
                .SetEase(easeType)
                .SetAutoKill(autoKill)
                .SetUpdate(isIndependentUpdate)
                .OnStart(() => onStart.Invoke())
                .OnPlay(() => onPlay.Invoke())
                .OnUpdate(() => onUpdate.Invoke())
                .OnStepComplete(() => onStepComplete.Invoke())
                .OnComplete(() => onComplete.Invoke())
                .OnRewind(() => onRewind.Invoke());
            if (!string.IsNullOrEmpty(id))
                tween.SetId(id);
            onTweenCreated.Invoke();
            if (!autoPlay)
                tween.Pause();
        }

        Tween Live()
        {
            if (tween == null || !tween.IsActive())
            {
                bool play = autoPlay;
                autoPlay = false;
                CreateTween();
                autoPlay = play;
            }
            return tween;
        }

        public virtual void DORestart() { DORestart(false); }
        public virtual void DORestart(bool fromHere) { Live().Restart(); }
        public virtual void DOKill() { if (tween != null) tween.Kill(); tween = null; }
    }
}

namespace DG.Tweening
{
    public enum DOTweenAnimationType
    {
        None, Text
    }

    /// <summary>
    /// The *ById methods act on tweens with that id whose target is this GameObject (or, for the
    /// *AllById ones, on every tween with that id).
    /// </summary>
    public class DOTweenAnimation : ABSAnimationComponent
    {
    }

    /// <summary>
    /// A path animation: timing and callbacks only (the object does not move along the waypoints).
    /// </summary>
    public class DOTweenPath : ABSAnimationComponent
    {
        public Tween GetTween()
        {
            if (tween == null || !tween.IsActive())
            {
                bool play = autoPlay;
                autoPlay = false;
                CreateTween();
                autoPlay = play;
            }
            return tween;
        }
    }
}
