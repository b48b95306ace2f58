using UnityEngine;

/// <summary>
/// Serializable so Unity can save note lists inside other serialized objects.
/// </summary>
[System.Serializable]
public class Note
{
    /// <summary> The time sample (relative to the start of audio clip) of the note </summary>
    public float Time;
    /// <summary> Index of the guitar string </summary>
    public int StringIndex;
    /// <summary> Length of the note in time samples </summary>
    public float Length;
}
