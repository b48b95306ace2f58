/*
 * Plays the dance scene's audio on two sources: _musicsources for background tracks and
 * _soundsourece for one-shot effects. SetGirlDanceMusic maps DanceControl states to steps.
 * DanceBegin plays a random track; DanceReady loads the chosen track but leaves it stopped; Dance
 * starts it; DanceEndReady stops it with a cue. The length and time getters return 0 when no clip
 * is assigned.
 */
using UnityEngine;
using System;
using DB;

public class DanceSoundManager:MonoBehaviour
{
	public DanceControl _dancecontrol;
	public AudioSource _musicsources;
	public AudioSource _soundsourece;

	public AudioClip[] _BgMusic;
	public AudioClip _begingready;
	public AudioClip _endready;

	void Start()
	{

	}

	public float GetMusicLength()
	{
		float length = 0;
		if (null != _musicsources && null != _musicsources.clip) 
		{
			length = _musicsources.clip.length;
		}
		return length;
	}

	public float GetCurrentMusicTime()
	{
		float current_time = 0;
		if (null != _musicsources && null != _musicsources.clip) 
		{
			current_time = _musicsources.time; 
		}
		return current_time;
	}

	public void SetGirlDanceMusic(DanceControl.DanceState _currentstate)
	{
		switch(_currentstate)
		{
		case DanceControl.DanceState.DanceBegin:
			PlayBegin();
			break;
		case DanceControl.DanceState.DanceReady:
			PlayReady();
			break;
		case DanceControl.DanceState.Dance:
			PlayDance();
			break;
		case DanceControl.DanceState.DanceEndReady:
			PlayEndReady();
			break;
		case DanceControl.DanceState.DanceEnd:
			PlayEnd();
			break;
		default:

			break;
		}
	}

	void PlayBegin()
	{
		// Integer Range excludes its upper bound, so every index of _BgMusic can be picked.
		_musicsources.clip = _BgMusic[UnityEngine.Random.Range(0, _BgMusic.Length)];
		_musicsources.Play();
	}

	void PlayReady()
	{
		PlaySound(_begingready);
		_musicsources.Stop();
		// Only loads the selected track; PlayDance starts it. DanceReady must therefore come
		// before Dance for the chosen music to play.
		_musicsources.clip = _BgMusic[_dancecontrol.GetCurrentMusicTag()];
	}

	void PlayDance()
	{
		_musicsources.Play();
	}

	void PlayEndReady()
	{
		PlaySound(_endready);
		_musicsources.Stop();
	}

	void PlayEnd()
	{

	}

	public void PlaySound(AudioClip _clip)
	{
		_soundsourece.PlayOneShot (_clip);
	}
}
