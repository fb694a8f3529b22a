/*
 * Represents one step of a timeline animation, set up through chainable setters that store
 * callbacks, a duration, an optional delay and an optional custom end condition. Each Update adds
 * unscaled frame time. Once the delay has passed it starts the phase, then marks it finished when
 * the timer exceeds the duration or the end condition returns true, and it calls the update
 * callback only while the phase is not finished.
 */
using System;
using UnityEngine;


public class SHGUIanimationphase
{
    public string name = "";

    private Action onStart;
    private Action onEnd;
    private Action onUpdate;
    private Action onRedraw;
    private Func<bool> overrideEndCondition;

    private float duration;
    /// <summary>
    /// Starts at -delay and counts up in unscaled seconds, so the phase begins when the timer
    /// reaches zero.
    /// </summary>
    private float timer;
    private float delay;

    public bool finished;
    public bool started;

    public SHGUIanimationphase(string name = "")
    {
        this.name = name;
    }


    public void Start()
    {
        Reset();
        started = true;
        if (onStart != null) onStart();
    }

    public void Update()
    {
        timer += Time.unscaledDeltaTime;
        if (timer < 0) return;

        if (!started)
        {
            Start();
            // Start's Reset put the delay back; it has already been waited.
            timer = 0;
        }
        // With duration -1 (EndInstantly) the phase finishes on its first started frame without
        // calling onUpdate. With duration 1 and delay 0.5, it ends roughly 1.5 seconds after the
        // first Update.
        if (overrideEndCondition == null)
        {
            if (timer > duration) finished = true;
        }
        else
        {
            if (overrideEndCondition()) finished = true;
        }
        if (onUpdate != null && !finished) onUpdate();
    }

    public void ForceUpdate()
    {
        if (onUpdate != null) onUpdate();
    }

    public float GetProgress()
    {
        // A custom end condition does not affect this; progress still follows timer over duration,
        // clamped to 0..1.
        return Mathf.Clamp01(timer / duration);
    }

    public void Redraw()
    {
        if (onRedraw != null) onRedraw();
    }

    public void End()
    {
        // finished is left unchanged here; Reset or Start clears it.
        started = false;
        if (onEnd != null) onEnd();
    }

    public SHGUIanimationphase Delay(float delay)
    {
        this.delay = delay;
        // Also moves the timer at once, so a phase that has never started waits out the delay on
        // its first updates.
        this.timer = -delay;
        return this;
    }

    public SHGUIanimationphase OnStart(Action method)
    {
        this.onStart = method;
        return this;
    }

    public SHGUIanimationphase OnUpdate(Action method)
    {
        this.onUpdate = method;
        return this;
    }

    public SHGUIanimationphase OnRedraw(Action method)
    {
        this.onRedraw = method;
        return this;
    }

    public SHGUIanimationphase OnEnd(Action method)
    {
        this.onEnd = method;
        return this;
    }

    public SHGUIanimationphase EndCondition(Func<bool> method)
    {
        this.overrideEndCondition = method;
        return this;
    }

    public SHGUIanimationphase SetDuration(float duration)
    {
        this.duration = duration;
        return this;
    }

    public SHGUIanimationphase SetName(string name)
    {
        this.name = name;
        return this;
    }


    public SHGUIanimationphase EndAfter(float duration)
    {
        this.duration = duration;
        return this;
    }

    public SHGUIanimationphase EndInstantly()
    {
        this.duration = -1;
        return this;
    }

    public SHGUIanimationphase Reset()
    {
        finished = false;
        timer = -delay;
        started = false;
        return this;
    }

    public SHGUIanimationphase Skip()
    {
        // Pushes the timer past the duration so that, for positive durations, GetProgress reads 1
        // before the single onUpdate call.
        timer = duration + 0.1f;
        if (onUpdate != null) onUpdate();
        finished = true;
        return this;
    }
}
