using System;
using Jalbelio.Base;
using UnityEngine;

/// <summary>
/// Runs the callback at once on a trigger, unless the last accepted trigger was less than
/// throttleTime seconds ago; such a trigger is ignored.
/// </summary>
public class ThrottleCallback : MHModel
{
    public float throttleTime = 0.5f;

    protected Action callback;
    protected string debugName;
    protected bool debug;
    protected bool ignoredTrigger;

    float lastTriggerTime = float.NegativeInfinity;

    public ThrottleCallback(Action callback, string debugName)
    {
        this.callback = callback;
        this.debugName = debugName;
    }

    public virtual void Trigger()
    {
        float now = Time.realtimeSinceStartup;
        ignoredTrigger = now - lastTriggerTime < throttleTime;
        if (ignoredTrigger)
        {
            if (debug) { Log("Ignored trigger " + debugName); }
            return;
        }
        lastTriggerTime = now;
        if (callback != null)
        {
            callback();
        }
    }
}
