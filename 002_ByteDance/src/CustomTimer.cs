using System;

/// <summary>
/// A delayed action queued by Loom.QueueOnMainThreadWithDely; the handle its callers keep.
/// </summary>
public class CustomTimer
{
    public readonly Action action;
    public readonly float delay;
    // Set on the main thread by the first Loom update that sees the timer.
    public float dueTime = float.NaN;

    public CustomTimer(Action action, float delay)
    {
        this.action = action;
        this.delay = delay;
    }
}
