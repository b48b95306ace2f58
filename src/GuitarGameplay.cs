using UnityEngine;

/// <summary>
/// The music game's playlist: starts a song through the SongPlayer on this object and shows
/// MainMenu's finish menu when the song ends or the player ends it.
/// </summary>
public class GuitarGameplay : MonoBehaviour
{
	public SongData[] Playlist = new SongData[0];

	SongPlayer Player()
	{
		SongPlayer player = GetComponent<SongPlayer>();
		if (player == null)
		{
			player = gameObject.AddComponent<SongPlayer>();
		}
		return player;
	}

	public SongData[] GetPlaylist()
	{
		return Playlist;
	}

	public void StartPlaying(int index)
	{
		if (index < 0 || index >= Playlist.Length)
		{
			return;
		}
		SongPlayer player = Player();
		player.SetSong(Playlist[index]);
		player.Play();
	}

	public void OnSongFinished()
	{
		Player().Stop();
		MainMenu menu = GetComponent<MainMenu>();
		if (menu != null)
		{
			menu.ShowFinishMenu();
		}
	}
}
