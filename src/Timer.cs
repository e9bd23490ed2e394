using System;

/// <summary>
/// 计时器：由 TimerManager 每帧调用 OnUpdate
/// </summary>
public class Timer
{
    public float Duration;

    private float leftTime;
    private bool finished;
    private bool started;
    private readonly Action onStart;
    private readonly Action onComplete;
    private readonly Action onUpdate;

    /// <summary>
    /// Time left before onComplete. Raising it after the timer finished runs the timer again.
    /// </summary>
    public float LeftTime
    {
        get { return leftTime; }
        set
        {
            leftTime = value;
            if (value > 0)
            {
                finished = false;
            }
        }
    }

    public Timer(string key, float duration, Action onStart, Action onComplete, Action onUpdate)
    {
        Duration = duration;
        leftTime = duration;
        this.onStart = onStart;
        this.onComplete = onComplete;
        this.onUpdate = onUpdate;
    }

    public Timer(float duration, Action onStart, Action onComplete, Action onUpdate)
        : this(null, duration, onStart, onComplete, onUpdate)
    {
    }

    /// <summary>
    /// Counts down by dt: onStart when a run begins, onUpdate while time is left, onComplete once
    /// when it runs out. A finished timer waits until LeftTime is raised.
    /// </summary>
    public void OnUpdate(float dt)
    {
        if (finished)
        {
            return;
        }
        if (!started)
        {
            started = true;
            onStart?.Invoke();
        }
        leftTime -= dt;
        if (leftTime > 0)
        {
            onUpdate?.Invoke();
            return;
        }
        leftTime = 0;
        finished = true;
        started = false;
        onComplete?.Invoke();
    }
}
