using System;
using UnityEngine;
using System.Collections.Generic;
using DAL;

/// <summary>
/// Plays a random named clip on click; the static map holds at most one playing spot per object
/// name.
/// </summary>
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(AudioSource))]
public class AudioHotSpot : MonoBehaviour {

	public string[] AudioNames;
	public bool Immidiate = false;
	
	public GLMicController _micctl;

	private AudioSource audioSource;
	private bool isplaying = false;
	private static Dictionary<string, AudioHotSpot> s_m_dict = new Dictionary<string, AudioHotSpot>();
	// Use this for initialization
	void Start () {
		audioSource = this.GetComponent<AudioSource>();
		// With min distance equal to max distance, the sound plays at the same volume at any
		// distance.
		audioSource.minDistance = audioSource.maxDistance; // 去除3D效果
		_micctl = (GLMicController)UnityEngine.Object.FindObjectOfType<GLMicController>();
	}
	
	// Update is called once per frame
	void Update () {
		if(audioSource.isPlaying) {
			return;
		}
		// The flag lets a finished sound leave the map only once.
		if(isplaying) {
			isplaying =false;
			s_m_dict.Remove(this.name);
		}
	}

	private void OnDisable() {
		isplaying =false;
		s_m_dict.Remove(this.name);
	}

	private void Click() {
		Play ();
	}
	
	public void Play() {
		if(_micctl !=null)
		{
			// Nothing plays while the mic is recording or playing back.
			if(_micctl._Status == GLMicController.StatusEnum.RECORD || _micctl._Status == GLMicController.StatusEnum.PLAY)
			{
				return;
			}
		}
		if (AudioNames == null || AudioNames.Length == 0) {
			return;
		}
		
		if (audioSource == null) {
			gameObject.AddComponent<AudioSource>();
			audioSource = this.GetComponent<AudioSource>();
		}
		
		// Unless Immidiate is set, a click during playback is ignored instead of restarting the
		// sound.
		if	(!Immidiate && audioSource.isPlaying) {
			return;
		}

		string randomName = AudioNames[UnityEngine.Random.Range(0, AudioNames.Length)];
		AudioClip audio =  ResourceMgr.GetAudioById(randomName);
		audioSource.clip = audio;
		
		if (audioSource.clip) {
			// Stops the spot that was playing under the same name, whose Update then leaves the map
			// entry to this one; the catch covers a name not yet in the map.
			try{
				s_m_dict[this.name].GetComponent<AudioSource>().Stop();
				s_m_dict[this.name].isplaying = false;
			}catch{
			}
			s_m_dict[this.name] = this;
			audioSource.Play();
			isplaying = true;
		}
		
		print (this.name+":AudioHotSpot:Play " + randomName + " " +((audio==null)?"not found res":audio.ToString()));
		
	}

	/// <summary>
	/// 有热区正在播放声音
	/// </summary>
	/// <returns><c>true</c> if is any hot spot playing; otherwise, <c>false</c>.</returns>
	public static bool IsAnyHotSpotPlaying() {
		// True while any spot is in the map, meaning it started playing and has not finished or
		// been disabled.
		return s_m_dict.Count != 0;
	}
}
