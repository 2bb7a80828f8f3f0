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
        public UpdateType updateType;
        public bool isSpeedBased;
        public bool hasOnStart;
        public bool hasOnPlay;
        public bool hasOnUpdate;
        public bool hasOnStepComplete;
        public bool hasOnComplete;
        public bool hasOnTweenCreated;
        public bool hasOnRewind;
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

        public virtual void DOPlay() { Live().Play(); }
        public virtual void DOPlayBackwards() { Live().PlayBackwards(); }
        public virtual void DOPlayForward() { Live().PlayForward(); }
        public virtual void DOPause() { if (tween != null) tween.Pause(); }
        public virtual void DOTogglePause() { if (tween != null) tween.TogglePause(); }
        public virtual void DORewind() { if (tween != null) tween.Rewind(); }
        public virtual void DORestart() { DORestart(false); }
        public virtual void DORestart(bool fromHere) { Live().Restart(); }
        public virtual void DOComplete() { if (tween != null) tween.Complete(); }
        public virtual void DOKill() { if (tween != null) tween.Kill(); tween = null; }

        public List<Tween> GetTweens()
        {
            List<Tween> result = new List<Tween>();
            if (tween != null && tween.IsActive())
                result.Add(tween);
            return result;
        }
    }
}

namespace DG.Tweening
{
    public enum DOTweenAnimationType
    {
        None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, Text, PunchPosition, PunchRotation,
        PunchScale, ShakePosition, ShakeRotation, ShakeScale, CameraAspect, CameraBackgroundColor, CameraFieldOfView,
        CameraOrthoSize, CameraPixelRect, CameraRect, UIWidthHeight
    }

    /// <summary>
    /// The *ById methods act on tweens with that id whose target is this GameObject (or, for the
    /// *AllById ones, on every tween with that id).
    /// </summary>
    public class DOTweenAnimation : ABSAnimationComponent
    {
        public DOTweenAnimationType animationType;
        public Component target;
        public bool isRelative;
        public bool isFrom;
        public bool isValid = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = Color.white;
        public string endValueString = "";

        public void DOPlayById(string id) { DOTween.Play(gameObject, id); }
        public void DOPlayAllById(string id) { DOTween.Play(id); }
        public void DOPauseAllById(string id) { DOTween.Pause(id); }
        public void DOPlayBackwardsById(string id) { ForId(id, t => t.PlayBackwards()); }
        public void DOPlayBackwardsAllById(string id) { DOTween.PlayBackwards(id); }
        public void DOPlayForwardById(string id) { ForId(id, t => t.PlayForward()); }
        public void DOPlayForwardAllById(string id) { DOTween.PlayForward(id); }
        public void DORestartById(string id) { DOTween.Restart(gameObject, id); }
        public void DORestartAllById(string id) { DOTween.Restart(id); }
        public void DOKillById(string id) { DOTween.Kill(gameObject, id); }
        public void DOKillAllById(string id) { DOTween.Kill(id); }
        public void DOComplete(string id) { ForId(id, t => t.Complete()); }

        void ForId(string id, Action<Tween> action)
        {
            foreach (Tween t in DOTween.TweensById(id))
                if (t.target is GameObject go && go == gameObject)
                    action(t);
        }
    }

    /// <summary>
    /// A path animation: timing and callbacks only (the object does not move along the waypoints).
    /// </summary>
    public class DOTweenPath : ABSAnimationComponent
    {
        public PathType pathType;
        public PathMode pathMode = PathMode.Full3D;
        public bool isLocal;
        public bool isClosedPath;
        public List<Vector3> wps = new List<Vector3>();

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
