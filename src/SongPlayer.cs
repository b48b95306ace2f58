using UnityEngine;

/// <summary>
/// Plays the current song's clip through this object's AudioSource and tells the GuitarGameplay
/// on the same object when the clip has ended.
/// </summary>
public class SongPlayer : MonoBehaviour
{
	SongData m_song;
	AudioSource m_source;
	bool m_isStarted;
	bool m_isPaused;
	float m_pausedTime;

	AudioSource Source()
	{
		if (m_source == null)
		{
			m_source = GetComponent<AudioSource>();
			if (m_source == null)
			{
				m_source = gameObject.AddComponent<AudioSource>();
			}
		}
		return m_source;
	}

	bool IsPlaying()
	{
		return m_isStarted && !m_isPaused;
	}

	public void SetSong(SongData song)
	{
		Stop();
		m_song = song;
		Source().clip = song == null ? null : song.Clip;
	}

	// Starts the song, or resumes it after Pause.
	public void Play()
	{
		if (m_song == null)
		{
			return;
		}
		if (m_isPaused || !m_isStarted)
		{
			Source().Play();
			if (m_isPaused)
			{
				Source().time = m_pausedTime;
			}
		}
		m_isStarted = true;
		m_isPaused = false;
	}

	public void Pause()
	{
		if (!IsPlaying())
		{
			return;
		}
		m_pausedTime = Source().time;
		Source().Stop();
		m_isPaused = true;
	}

	public void Stop()
	{
		if (m_isStarted)
		{
			Source().Stop();
		}
		m_isStarted = false;
		m_isPaused = false;
	}

	void Update()
	{
		// A clip that stops on its own while playing, not paused, has reached its end.
		if (IsPlaying() && !Source().isPlaying)
		{
			m_isStarted = false;
			GuitarGameplay gameplay = GetComponent<GuitarGameplay>();
			if (gameplay != null)
			{
				gameplay.OnSongFinished();
			}
		}
	}
}
