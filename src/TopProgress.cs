/*
 * Drives the dance game's timing bar and song information labels. Every 0.02 seconds of frame
 * time, Update advances _value_add by a step that depends on difficulty. It maps the value to a
 * judgement zone that DanceProgressControl reads on a beat, and refreshes music progress, name,
 * remaining time and score. When the bar reaches 1, End reports a timeout unless a beat has marked
 * the cycle as used, then resets the bar.
 */
using UnityEngine;
using DB;

public class TopProgress:MonoBehaviour
{
	public enum TopProgressState
	{
		Begin,
		Normal,
		Good,
		Great,
		Perfect,
		End
	}

	TopProgressState _current_progresstate;


	public UISlider _slider;
	public DanceProgressControl _danceprogresscontrol;
	public DanceHowToPlay _dancehowtoplay;
	public DanceControl _dancecontrol;

	const float Value_Add = 0.007f;
	float _value_add;
	/// <summary>
	/// True when a bar cycle started while arrows were showing and no beat has come since; End uses
	/// it to decide whether to report a timeout.
	/// </summary>
	bool _progress_Iseffective;

	float time_add = 0f;


	public UISlider _musicpro;
	public UILabel _musicname;
	public UILabel _muisctime;
	public UILabel _fraction;

	void Start()
	{
		ResetSliderValue ();
	}

	void Update()
	{
		ChangeSliderValue ();
		ChangeProgressState ();
	}

	//当前进度条的状态
	public TopProgressState GetCurrentProgressState()
	{
		return _current_progresstate;
	}

	public void SetProgressIsEffective(bool var)
	{
		_progress_Iseffective = var;
	}

	//改变slider的值
	void ChangeSliderValue()
	{
		// The bar stays frozen while the guide is on step 2 or 3.
		if(_dancehowtoplay.GetIsStep2() || _dancehowtoplay.GetIsStep3())
		{
			return;
		}
		time_add += Time.deltaTime;
		// Steps follow accumulated frame time, not frame count, and any time beyond 0.02 is
		// dropped at each step.
		if (time_add >= 0.02)
		{
			time_add = 0f;
			_value_add = _value_add + GetValueAdd();
			_slider.value = _value_add;
		}
	}

	/// <summary>
	/// Easy, Normal and Hard give 0.007, 0.0105 and 0.014 per step. A full bar therefore takes at
	/// least about 143, 96 or 72 steps, roughly 2.9, 1.9 or 1.4 seconds.
	/// </summary>
	float GetValueAdd()
	{
		switch(_dancecontrol.GetCurrentDifficulty())
		{
		case DanceControl.DanceDifficulty.Easy:
			return Value_Add;
		case DanceControl.DanceDifficulty.Normal:
			return Value_Add + 0.0035f;
		case DanceControl.DanceDifficulty.Hard:
			return Value_Add + 0.007f;
		}
		return Value_Add;
	}

	//改变当前进度条的状态
	void ChangeProgressState()
	{
		// Zones are symmetric around the Perfect band (0.7, 0.8], with Great and Good on either
		// side and Normal below 0.6 and above 0.9. Guide steps are requested on every frame the
		// bar spends in their ranges.
		if (_value_add >= 0 && _value_add <= 0.6f) 
		{
			if(_value_add >= 0.5f)
			{
				_dancehowtoplay.ShowStep(2);
			}
			_current_progresstate = TopProgressState.Normal;
		} 
		else if (_value_add > 0.6f && _value_add <= 0.65f) 
		{
			_current_progresstate = TopProgressState.Good;
		} 
		else if (_value_add > 0.65f && _value_add <= 0.7f) 
		{
			_current_progresstate = TopProgressState.Great;
		}
		else if (_value_add > 0.7f && _value_add <= 0.8f)
		{
			if(_value_add >= 0.75f)
			{
				_dancehowtoplay.ShowStep(3);
			}
			_current_progresstate = TopProgressState.Perfect;
		} 
		else if (_value_add > 0.8f && _value_add <= 0.85f) 
		{
			_current_progresstate = TopProgressState.Great;
		}
		else if (_value_add > 0.85f && _value_add <= 0.9f) 
		{
			_current_progresstate = TopProgressState.Good;
		}
		else if(_value_add > 0.9f && _value_add < 1f)
		{
			_current_progresstate = TopProgressState.Normal;
		}
		else if(_value_add >= 1)
		{
			_current_progresstate = TopProgressState.End;
			End();
		}

		_musicpro.value = _dancecontrol.GetCurrentMusicTime() / _dancecontrol.GetMusicLength();
		_musicname.text = Commondata.music_list [_dancecontrol.GetCurrentMusicTag(), 0];
		_muisctime.text = GetTime ();
		_fraction.text = string.Empty + _dancecontrol.GetCurrentFraction ();

		// On every frame within the song's final second, DanceControl is set to DanceEndReady.
		if (_dancecontrol.GetCurrentMusicTime () >= _dancecontrol.GetMusicLength () - 1) 
		{
			_dancecontrol.SetCurrentState(DanceControl.DanceState.DanceEndReady);
		}
	}

	string GetTime()
	{
		string timestyle = string.Empty;
		if (_dancecontrol.GetMusicLength () - _dancecontrol.GetCurrentMusicTime () >= 60) 
		{
			// Seconds are zero-padded, so 65 s shows as "1:05".
			timestyle = ((int)((_dancecontrol.GetMusicLength () - _dancecontrol.GetCurrentMusicTime ()) / 60f)) + ":" + ((int)((_dancecontrol.GetMusicLength () - _dancecontrol.GetCurrentMusicTime ()) % 60f)).ToString("00");
		} 
		else 
		{
			// Under a minute shows as 0:ss, so 42.7 seconds left gives "0:42".
			timestyle = "0:" + ((int)(_dancecontrol.GetMusicLength() - _dancecontrol.GetCurrentMusicTime())).ToString("00"); 
		}
		return timestyle;
	}

	//开始时
	void Begin()
	{
		
		// Runs on each reset, so a cycle counts toward timeouts only if arrows were showing when
		// the bar restarted.
		if (_danceprogresscontrol.GetArrowIsShow()) 
		{
			_progress_Iseffective = true;
		} 
		else 
		{
			_progress_Iseffective = false;
		}
	}

	//结束时
	void End()
	{
		
		if (null != _danceprogresscontrol && _progress_Iseffective) 
		{
			_danceprogresscontrol.ProgressTimeFlies();			
		}
		ResetSliderValue();

	}

	//重置slider的值
	void ResetSliderValue()
	{
		_value_add = 0f;
		_slider.value = _value_add;
		Begin();
	}
}
