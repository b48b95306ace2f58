using UnityEngine;

/// <summary>
/// A song of the music game: its name, tempo, audio clip and notes.
/// </summary>
[System.Serializable]
public class SongData
{
	public string Name;
	public float Bpm;
	public AudioClip Clip;
	public Note[] Notes = new Note[0];
}
