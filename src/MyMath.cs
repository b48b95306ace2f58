using UnityEngine;

/// <summary>
/// Utilities for mathematical calculations involving tempo and beats
/// </summary>
public static class MyMath
{
    /// <summary>
    /// Returns the number of beats equal to the provided seconds and bpm
    /// </summary>
    /// <param name="seconds">the amount of seconds</param>
    /// <param name="bpm">the number of beats per minute</param>
    /// <returns>the amount of beats</returns>
    public static float SecondsToBeats(float seconds, float bpm)
    {
        // Example: 3 seconds at 120 bpm gives 3 * 120 / 60 = 6 beats.
        return seconds * bpm / 60;
    }

    /// <summary>
    /// Returns the time in seconds equal to the provided beats and bpm
    /// </summary>
    /// <param name="beats">the number of beats</param>
    /// <param name="bpm">the number of beats per minute</param>
    /// <returns>the amount of seconds</returns>
    public static float BeatsToSeconds(float beats, float bpm)
    {
        // Example: 6 beats at 120 bpm gives 6 * 60 / 120 = 3 seconds.
        return beats * 60 / bpm;
    }
}
