/*
 * One target of a TweenPositionAnimator sequence: world position, duration, ease (linear by
 * default) and start delay. The animator fills in localPosition when it moves in local space.
 */
using DG.Tweening;
using UnityEngine;

public class TweenPositionAnimatorStep
{
    public Vector3 localPosition;

    public TweenPositionAnimatorStep(Vector3 worldPosition, float duration, Ease easeType = Ease.Linear,
        float delay = 0f)
    {
        this.worldPosition = worldPosition;
        this.duration = duration;
        this.easeType = easeType;
        this.delay = delay;
    }

    public Vector3 worldPosition { get; private set; }

    public float duration { get; private set; }

    public Ease easeType { get; private set; }

    public float delay { get; private set; }
}
