using UnityEngine;

/// <summary>
/// A song of the music game: its audio clip and notes.
/// </summary>
[System.Serializable]
public class SongData
{
	public AudioClip Clip;
	public Note[] Notes = new Note[0];
}
