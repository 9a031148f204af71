using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs queued actions on the main thread. Lives on the start object, so it survives scene loads.
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom _current;
    private static readonly List<CustomTimer> _timers = new List<CustomTimer>();

    public static Loom Current => _current;

    /// <summary>
    /// Safe from any thread. The delay counts from the next frame; 0 or less runs it then.
    /// </summary>
    public static CustomTimer QueueOnMainThreadWithDely(Action action, float seconds)
    {
        var timer = new CustomTimer(action, seconds);
        lock (_timers)
        {
            _timers.Add(timer);
        }
        return timer;
    }

    private void Awake()
    {
        _current = this;
    }

    private void Update()
    {
        List<CustomTimer> due = new List<CustomTimer>();
        lock (_timers)
        {
            foreach (var timer in _timers)
            {
                if (float.IsNaN(timer.dueTime))
                {
                    timer.dueTime = Time.time + Mathf.Max(timer.delay, 0);
                }
                if (Time.time >= timer.dueTime)
                {
                    due.Add(timer);
                }
            }
        }
        // Each leaves the queue as it runs, so one that throws leaves the rest for the next frame.
        foreach (var timer in due)
        {
            lock (_timers)
            {
                _timers.Remove(timer);
            }
            timer.action();
        }
    }
}
