// Stand-in for DOTween Pro's animation components (DOTweenAnimation, DOTweenPath), written for this project to
// run the game under .NET. They animate nothing visible: each makes a timed tween of its duration (with its
// id, onPlay, onComplete and autoKill) whose target is its GameObject.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening.Core
{
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public UnityEvent onPlay = new UnityEvent();
        public UnityEvent onComplete = new UnityEvent();

        [NonSerialized]
        public Tween tween;

        public string id = "";
        public float duration = 1f;
        public bool autoPlay = true;
        public bool autoKill = true;

        protected virtual void Awake()
        {
            CreateTween();
        }

        protected virtual void OnDestroy()
        {
            DOKill();
        }

        /// <summary>
        /// Makes the component's tween (killing the old one); it plays at once when autoPlay.
        /// </summary>
        public void CreateTween()
        {
            CreateTween(autoPlay);
        }

        void CreateTween(bool play)
        {
            tween.Kill();
            float progress = 0f;
            tween = DOTween.To(() => progress, v => progress = v, 1f, duration)
                .SetTarget(gameObject)
                .OnPlay(() => onPlay.Invoke())
                .OnComplete(() => onComplete.Invoke());
            tween.autoKill = autoKill;
            if (!string.IsNullOrEmpty(id))
                tween.SetId(id);
            if (!play)
                tween.Pause();
        }

        protected Tween Live()
        {
            if (!tween.IsActive())
                CreateTween(false);
            return tween;
        }

        public virtual void DORestart() { DORestart(false); }
        public virtual void DORestart(bool fromHere) { Live().Restart(); }
        public virtual void DOKill() { tween.Kill(); tween = null; }
    }
}

namespace DG.Tweening
{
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
            return Live();
        }
    }
}
