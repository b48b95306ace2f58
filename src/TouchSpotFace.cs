/*
 * Gives a named hotspot its click and touch reactions. Settings are read from a static dictionary
 * loaded from the json/touchSpot resource. The dictionary key is the object's name joined to the
 * active scene's name with "@", and ReLoadData copies the matching entry over the inspector
 * values. Clicks start an interactive animation and may apply an event's status effects. Held
 * touches fire their event at a fixed interval and can show a coin effect.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using LitJson;
using DAL;

public class TouchSpotFace : MonoBehaviour {
	
	private static Dictionary<string, TouchSpotJSON> s_dict = new Dictionary<string, TouchSpotJSON>();
	public string CLickEventStr;
	public string TouchEventStr;
	/// <summary>
	/// for click
	/// </summary>
	public string[] AnimationsForClick = new string[0];
	/// <summary>
	/// for click
	/// </summary>
	public string[] SoundsForClick = new string[0];
	/// <summary>
	/// for Touch
	/// </summary>
	public string[] AnimationsForTouch = new string[0];
	/// <summary>
	/// for Touch
	/// </summary>
	public string[] SoundsForTouch = new string[0];
	private DALPetStatus status;

	public GameObject _coineffect;
	public AudioSource _clip;
	private float time_add;
	
	private static bool s_inited = false;

	void Start() {
		Init();
		ReLoadData();
		// Status used by Touch to decide whether the coin effect plays.
		status = DALPetStatus.GetObjById("S_clean");
	}

	public string GetTouchSpotKeyName() {
		return this.name+"@"+SceneManager.GetActiveScene().name;
	}

	public bool ReLoadData() {
		string key = GetTouchSpotKeyName();
		if(s_dict.ContainsKey(key)) {
			TouchSpotJSON ts = s_dict[key];
			this.CLickEventStr = ts.ce;
			this.TouchEventStr = ts.te;
			// Only the click-animation list gets an empty array when absent, because both Click
			// overloads read its Length; the other fields are copied as they are.
			this.AnimationsForClick = ts.ac ?? new string[0];
			this.SoundsForClick = ts.sc;
			this.AnimationsForTouch = ts.at;
			this.SoundsForTouch = ts.st;
			return true;
		}
		return false;
	}

	public void Click(GLAniController anictl, GLMicController micctl) {
		// 鼠标点
		if(this.AnimationsForClick.Length ==0) {
			return;
		}

		if(anictl == null) {
			return;
		}
		if (micctl != null) {
			// Stops the microphone controller before the click animation starts.
			micctl.MStop();
		}

		string somenim = anictl.MStartInteractiveAnimation(this.AnimationsForClick, this.SoundsForClick, false);
		DALEvent e = null;
		if (!string.IsNullOrEmpty(CLickEventStr)) {
			e = DALEvent.E_Touch(CLickEventStr);
			if(e != null) {
				DALPetStatus.UpdateStatusByEffectDict(e.StatusEffectDict);
			}
		}
		if (Debug.isDebugBuild) {
			print("Click " + this.name + ((e != null)?(" "+e.EventStr):" noEvent")+" ac:" + somenim);
		}
	}

	public void Click(GLAniController anictl) {
		// 鼠标点
		if(this.AnimationsForClick.Length ==0) {
			return;
		}
		
		if(anictl == null) {
			return;
		}

		string somenim = anictl.MStartInteractiveAnimation(this.AnimationsForClick, this.SoundsForClick, false);
		if (Debug.isDebugBuild) {
			print("Click " + this.name + " ac:" + somenim);
		}
	}

	public void Touch(GLAniController anictl, GLMicController micctl) {
		// Touch is meant to be called every frame while held; time accumulates and the event fires
		// once 0.88 s has passed, which is about 53 frames at 60 fps, and then the timer restarts
		// at zero.
		this.time_add += Time.deltaTime;
		if(this.time_add>=0.880f)
		{
			this.time_add = 0.00f;
			DALEvent e = null;
			if (!string.IsNullOrEmpty(TouchEventStr)) {
				e = DALEvent.E_Touch(TouchEventStr);
				if(e != null) {
					DALPetStatus.UpdateStatusByEffectDict(e.StatusEffectDict);
					// The coin particles and sound play only while the S_clean status is below its
					// normalised maximum of 1.
					if(status.GetNormalizedValue() < 1) {
						GameObject go = (GameObject)Instantiate(_coineffect);
						go.SetActive(true);

						ParticleSystem par = (ParticleSystem)go.GetComponent<ParticleSystem>();
						par.Play();
						_clip.Play();
					}
				}
			}
		}
	}
	
	public void HitTest(GLAniController anictl) {
		// 碰撞检测
		print("HitTest " + this.name + " " + anictl);
	}

	/// <summary>
	/// Loads the dictionary only on the first call; ReInit reloads it unconditionally and replaces
	/// the whole dictionary.
	/// </summary>
	public static void Init() {
		if (s_inited) {
			return;
		}
		ReInit();
	}
	
	public static void ReInit() {
		s_inited = true;
		
		TextAsset data = Resources.Load("json/touchSpot") as TextAsset;
		s_dict = JsonMapper.ToObject<Dictionary<string, TouchSpotJSON>>(data.text);
	}

	[Serializable]
	public class TouchSpotJSON {
		public string ce;
		public string[] ac;
		public string[] sc;
		public string te;
		public string[] at;
		public string[] st;
	}
}
