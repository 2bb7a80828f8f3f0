/*
 * Moves its object through a list of position steps, one after another, with DOTween. When the
 * list runs out it calls the callback with true; when stopped early it passes false. Each step is
 * taken off the front of the list. A zero-duration step jumps at once and the next step runs in
 * the same call; other steps tween and continue from the tween's OnComplete. Only one sequence may
 * run at a time, and the caller's list is consumed in place, not copied.
 */
using System.Collections.Generic;
using DG.Tweening;
using Jalbelio.Base;
using UnityEngine;

[DisallowMultipleComponent]
public class TweenPositionAnimator : MHBehaviour
{
    private BoardChannel.AtFinish callback;
    private List<TweenPositionAnimatorStep> stepsRemaining;
    private bool useLocalPosition;
    private Tweener tween;

    public bool isRunning { get; private set; }

    public void AnimateAtPosition(TweenPositionAnimatorStep oneStep, BoardChannel.AtFinish callback,
        bool useLocalPosition = false)
    {
        AnimateAtPosition(new List<TweenPositionAnimatorStep> { oneStep }, callback, useLocalPosition);
    }

    public void AnimateAtPosition(List<TweenPositionAnimatorStep> stepsRemaining, BoardChannel.AtFinish callback,
        bool useLocalPosition = false)
    {
        // Starting while a sequence runs throws instead of queueing. Call ForceStopIfRunning first
        // to replace the running sequence.
        if (isRunning)
        {
            throw new UnityException("Another Animation is already running on this object " + gameObject.name);
        }
        this.stepsRemaining = stepsRemaining;
        this.callback = callback;
        this.useLocalPosition = useLocalPosition;
        InitAndStart();
    }

    private void InitAndStart()
    {
        if (useLocalPosition)
        {
            CalculateLocalPositionBeforeStart();
        }
        NextStep();
    }

    private void CalculateLocalPositionBeforeStart()
    {
        foreach (TweenPositionAnimatorStep step in stepsRemaining)
        {
            // Local targets are converted from the world positions once, at start, using the
            // parent's transform at that moment. This needs the object to have a parent.
            step.localPosition = gameObject.transform.parent.InverseTransformPoint(step.worldPosition);
        }
    }

    private void NextStep()
    {
        // isRunning is set again on every step. An empty list, including one that was empty from
        // the start, ends at once with callback(true).
        isRunning = true;
        if (stepsRemaining.Count == 0)
        {
            isRunning = false;
            callback(true);
            return;
        }

        TweenPositionAnimatorStep step = stepsRemaining[0];
        stepsRemaining.RemoveAt(0);

        if (step.duration == 0f)
        {
            if (useLocalPosition)
            {
                gameObject.transform.localPosition = step.localPosition;
            }
            else
            {
                gameObject.transform.position = step.worldPosition;
            }
            NextStep();
            return;
        }

        tween = useLocalPosition
            ? transform.DOLocalMove(step.localPosition, step.duration, false)
            : transform.DOMove(step.worldPosition, step.duration, false);
        tween.SetDelay(step.delay);
        tween.SetEase(step.easeType);
        tween.OnComplete(NextStep);
        tween.PlayForward();
    }

    private void OnDestroy()
    {
        if (tween != null)
        {
            tween.Kill(false);
            tween = null;
        }
    }

    public void ForceStopIfRunning(bool callCallback = true)
    {
        if (!isRunning)
        {
            return;
        }
        stepsRemaining.Clear();
        tween.Kill(false);
        isRunning = false;
        if (callCallback)
        {
            callback(false);
        }
    }
}
