using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Allows to time events
/// </summary>
public class Timer
{
    /// <summary>
    /// List of all timers added to the controller
    /// </summary>
    List<TimerData> Timers;

    /// <summary>
    /// Whether the last timer is still running
    /// </summary>
    bool running;

    /// <summary>
    /// Constructs a new instance of Timer
    /// </summary>
    public Timer()
    {
        Timers = new List<TimerData>();
    }

    /// <summary>
    /// Start a new timer event
    /// </summary>
    /// <param name="name">The name of this event</param>
    public void StartTimer(string name)
    {
        //Stop the last timer
        StopTimer();
        //Add the new timer to the timers list
        TimerData timer = new TimerData();
        // realtimeSinceStartup keeps counting while Time.timeScale is zero, so paused time is
        // included.
        timer.Time = Time.realtimeSinceStartup;
        timer.Name = name;
        Timers.Add(timer);
        running = true;
    }

    /// <summary>
    /// Stop the last timer event
    /// </summary>
    public void StopTimer()
    {
        // Stopping with no timer running does nothing.
        if (Timers.Count == 0 || !running) return;
        running = false;
        TimerData last = Timers[Timers.Count - 1];
        // While running, Time holds the start moment; after stopping it holds the elapsed seconds.
        last.Time = Time.realtimeSinceStartup - last.Time;
        // Remove and re-add writes the updated entry back into the last slot.
        Timers.RemoveAt(Timers.Count - 1);
        Timers.Add(last);
    }

    /// <summary>
    /// Return the time spent on the first timer event with the given name
    /// </summary>
    /// <param name="name">The name of the event to search for</param>
    /// <returns>The time spent on this event</returns>
    public float GetTime(string name)
    {
        for (int i = 0; i < Timers.Count; i++)
        {
            // With duplicate names only the first match counts; an unknown name gives 0. A timer
            // still running gives the time since its start moment.
            if (Timers[i].Name == name) return Elapsed(i);
        }
        return 0f;
    }

    /// <summary>
    /// Return all the timers added to this Timer
    /// </summary>
    /// <returns></returns>
    public List<TimerData> GetTimers()
    {
        // The live list is returned, so changes by the caller affect this Timer.
        return this.Timers;
    }

    /// <summary>
    /// Clear all measured timers
    /// </summary>
    public void Clear()
    {
        Timers.Clear();
    }

    /// <summary>
    /// Return cmulative time of all timer events
    /// </summary>
    public float GetTotalTime()
    {
        float time = 0f;
        // A timer still running adds the time since its start moment.
        for (int i = 0; i < Timers.Count; i++) time += Elapsed(i);
        return time;
    }

    /// <summary>
    /// The seconds of timer i: its stored duration, or for the last timer while it still runs,
    /// the time since its start moment
    /// </summary>
    float Elapsed(int i)
    {
        return running && i == Timers.Count - 1 ? Time.realtimeSinceStartup - Timers[i].Time : Timers[i].Time;
    }
}
