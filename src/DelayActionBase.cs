/*
 * Delayed and repeating actions that each keep their own timing state; Init resets that state and
 * Update advances it. The frame, seconds, condition and next-frame types run their action once,
 * then clear it and set dead. SimpleLoopAction keeps firing and never sets dead. The timed types
 * use Time.realtimeSinceStartup, which ignores Time.timeScale.
 */
using System;
using UnityEngine;

public class DelayActionBase
{
    public DelayActionBase(string name, Action action)
    {
        dead = false;
        this.name = name;
        // Default object hash of this instance.
        hash = GetHashCode();
        this.action = action;
    }

    public string name { get; protected set; }
    public int hash { get; protected set; }

    public virtual void Init() {}
    public virtual void Update() {}

    public bool dead { get; protected set; }
    public Action action { get; protected set; }
}

public class DelayByFrames : DelayActionBase
{
    private int _max;
    private int _ct;

    public DelayByFrames(int frames, Action action)
        : base("DelayToNextFrame", action)
    {
        // At least one frame; with frames = 3, the counter reaches 1, 2, 3 and fires on the third
        // Update.
        _max = frames < 1 ? 1 : frames;
    }

    public override void Init()
    {
        _ct = 0;
    }

    public override void Update()
    {
        _ct++;

        if (_ct >= _max)
        {
            action();
            action = null;
            dead = true;
        }
    }
}

public class DelayBySeconds : DelayActionBase
{
    private float _start;
    private float _max;

    public DelayBySeconds(float seconds, Action action)
        : base("DelayBySeconds", action)
    {
        // Timing starts at construction, not at Init, so time before the first Update counts; the
        // delay is at least 0.1 s.
        _start = Time.realtimeSinceStartup;
        _max = seconds < 0.1f ? 0.1f : seconds;
    }

    public override void Update()
    {
        var t = Time.realtimeSinceStartup - _start;

        if (t >= _max)
        {
            action();
            action = null;
            dead = true;
        }
    }
}

public class DelayForCondition : DelayActionBase
{
    private Func<bool> _condition;

    public DelayForCondition(Func<bool> condition, Action action)
        : base("DelayToNextFrame", action)
    {
        _condition = condition;
        // The condition is checked at once, so a true condition fires the action during
        // construction and the object is dead before any Update.
        if (_condition())
        {
            action();
            _condition = null;
            action = null;
            dead = true;
        }
    }

    public override void Update()
    {
        if (_condition())
        {
            action();
            _condition = null;
            action = null;
            dead = true;
        }
    }
}

public class DelayToNextFrame : DelayActionBase
{
    bool _init;

    public DelayToNextFrame(Action action)
        : base("DelayToNextFrame", action){}

    public override void Init()
    {
        // After Init the first Update is skipped and the action fires on the second; without Init
        // it fires on the first.
        _init = true;
    }

    public override void Update()
    {
        if (_init)
        {
            _init = false;
            return;
        }

        action();
        action = null;
        dead = true;
    }
}
public class SimpleLoopAction: DelayActionBase
{
    float lastRunTime;
    float inverval;
    public SimpleLoopAction(Action action,float inverval) : base("SimpleLoopAction", action) {
        this.inverval = inverval;
    }

    public override void Init()
    {
        // Without Init, lastRunTime is 0, so the first Update fires once realtime reaches the
        // interval.
        lastRunTime = Time.realtimeSinceStartup;
    }

    public override void Update()
    {
        float time = Time.realtimeSinceStartup - lastRunTime;
        if (time >= inverval)
        {
            // The timer resets to the current time rather than adding the interval, so late frames
            // push the schedule back; for example, with interval 1, firing at 1.3 makes the next
            // run 2.3 or later.
            lastRunTime = Time.realtimeSinceStartup;
            action();
        }
    }
}
