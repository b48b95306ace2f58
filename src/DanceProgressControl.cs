/*
 * Runs the arrow-input rounds of the dance game. BeginToDance waits two seconds before the first
 * round. Each round, ProduceArrow fills _listarrow with a random sequence whose length grows over
 * a 15-round cycle, and hands it to DownProgress to display. SetCurrentArrow steps through the
 * sequence as matching directions arrive. Beat then judges the round: a fully matched sequence is
 * scored by TopProgress's current zone, and anything else is a miss. Every outcome clears the
 * round through ResetProgressData, which schedules the next round only while at least 15 seconds
 * of music remain.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DB;

public class DanceProgressControl:MonoBehaviour
{
	public enum ArrowOrientation
	{
		UP,
		Down,
		Left,
		Right
	}

	public TopProgress _topprogress;
	public DownProgress _downprogress;
	public DanceControl _dancecontrol;

	public DanceHowToPlay _dancehowtoplay;

	/// <summary>
	/// Index in _listarrow of the next arrow the player must press.
	/// </summary>
	int _current_arrow_tag;
	List<ArrowOrientation> _listarrow = new List<ArrowOrientation>();

	bool _allArrowMatch;
	bool _analyzingmatch;
	bool _arrowIsShow;

	/// <summary>
	/// Round counter within the 15-round cycle; it sets the arrow count in ProduceArrow.
	/// </summary>
	int _current_product_arrow;

	void Start()
	{

	}

	//跳舞开始时
	public void BeginToDance()
	{

		StartCoroutine(WaitGameToShowArrow(2f));
	}

	IEnumerator WaitGameToShowArrow(float time)
	{
		yield return new WaitForSeconds(time);
		ProgressArrowShow();
	}

	void ProgressArrowShow()
	{
		_arrowIsShow = true;

		//生产箭头
		ProduceArrow ();

		_downprogress.SetCurrentArrowCombination(_listarrow);
	}


	//生产箭头
	void ProduceArrow()
	{
		int arrownum = 0;
		switch (_dancecontrol.GetCurrentDifficulty()) 
		{
		case DanceControl.DanceDifficulty.Easy:
			arrownum = 5;
			break;
		case DanceControl.DanceDifficulty.Normal:
			arrownum = 6;
			break;
		case DanceControl.DanceDifficulty.Hard:
			arrownum = 7;
			break;
		}
		//确定每次箭头的个数
		int current_arrow_sum = 0;
		// The loop below adds current_arrow_sum + 1 arrows, so rounds 0, 1-2, 3-4 and 5 give 1, 2,
		// 3 and 4 arrows.
		if (_current_product_arrow <= 0) 
		{
			current_arrow_sum = 0;
		}
		else if (_current_product_arrow <= 2) 
		{
			current_arrow_sum = 1;
		}
		else if (_current_product_arrow <= 4) 
		{
			current_arrow_sum = 2;
		}
		else if (_current_product_arrow <= 5) 
		{
			current_arrow_sum = 3;
		}
		else 
		{
			// Integer Random.Range excludes its upper bound. On Easy (5) this gives 3 or 4, so 4
			// or 5 arrows; on Hard (7) it gives 4 to 7 arrows.
			current_arrow_sum = UnityEngine.Random.Range(3, arrownum);
		}

		for (int i = 0; i <= current_arrow_sum; i++) 
		{
			// While the how-to-play guide is showing, every arrow is UP.
			if(_dancehowtoplay.GetIsShowHowToPlay())
			{
				_listarrow.Add(ArrowOrientation.UP);
			}
			else
			{
				_listarrow.Add(getArrowOrientation(UnityEngine.Random.Range(0, 4)));
			}
		}
		
		_dancecontrol.SetCurrentAllProduct (1);
		_current_product_arrow++;
		if (_current_product_arrow >= 15) 
		{
			// After 15 rounds the count wraps to 0, so the sequences start again from a single
			// arrow.
			_current_product_arrow = 0;
		}
	}

	ArrowOrientation getArrowOrientation(int tag)
	{
		ArrowOrientation current_orientation = ArrowOrientation.UP;
		switch (tag)
		{
		case 0:
			current_orientation = ArrowOrientation.UP;
			break;
		case 1:
			current_orientation = ArrowOrientation.Down;
			break;
		case 2:
			current_orientation = ArrowOrientation.Left;
			break;
		case 3:
			current_orientation = ArrowOrientation.Right;
			break;
		}
		return current_orientation;
	}


	public void SetCurrentArrow(ArrowOrientation  state)
	{
		if(_allArrowMatch)
		{
			return;
		}
		// Input is ignored once the sequence is finished, or while no arrows exist.
		if (_current_arrow_tag >= _listarrow.Count) 
		{
			return;
		}
		// A wrong direction changes nothing: the index stays where it is, and the player can retry
		// until the next Beat.
		if (state == _listarrow [_current_arrow_tag])
		{
			_downprogress.SetCurrentArrow(_current_arrow_tag);
			_current_arrow_tag++;
			if(_current_arrow_tag >= _listarrow.Count)
			{
				_allArrowMatch = true;
			}
		}
	}

	//当打拍子时
	public void Beat()
	{
		// A beat with no round in progress is ignored, for example during the two-second lead-in.
		if (null == _listarrow || _listarrow.Count <= 0) 
		{
			return;
		}
		// Marks the bar cycle as used, so TopProgress.End does not also report a timeout for this
		// round.
		_topprogress.SetProgressIsEffective (false);
		
		Analyzingmatch ();
	}

	void Analyzingmatch()
	{
		if (!_allArrowMatch) 
		{
			_analyzingmatch = false;
		} 
		else 
		{
			// The Normal, Begin and End zones match no case. _analyzingmatch then stays false, and
			// the round counts as a miss even when every arrow matched.
			switch(_topprogress.GetCurrentProgressState())
			{
			case TopProgress.TopProgressState.Good:
				_dancecontrol.SetGood();
				_analyzingmatch = true;
				break;
			case TopProgress.TopProgressState.Great:
				_dancecontrol.SetGreate();
				_analyzingmatch = true;
				break;
			case TopProgress.TopProgressState.Perfect:
				_dancecontrol.SetPerfect();
				_analyzingmatch = true;
				break;
			}
		}
		if (_analyzingmatch) 
		{
			// A scored round starts the next one at once; a miss waits one second.
			AnalyzingGood (0f);
		} 
		else 
		{
			AnalyzingError (1f);
		}

		
	}

	public void ProgressTimeFlies()
	{
		// Reached when the timing bar fills with no beat. It counts a miss and waits two seconds
		// before the next round.
		AnalyzingError(2f);
	}

	public void ClearAllData ()
	{
		_arrowIsShow = false;
		_allArrowMatch = false;
		_analyzingmatch = false;
		
		_current_arrow_tag = 0;
		// Unlike ResetProgressData, this also restarts the 15-round cycle and schedules no new
		// round.
		_current_product_arrow = 0;
		_listarrow.Clear ();
		_downprogress.SetAllArrowCombinationHide();
	}

	//分析箭头匹配错误
	void AnalyzingError(float time)
	{
		_dancecontrol.SetMiss();
		_dancecontrol.SetCurrentAllMiss(1);
		ResetProgressData(time);

	}

	//分析箭头匹配正确
	void AnalyzingGood(float time)
	{
		ResetProgressData(time);

	}


	//重置进度数据
	void ResetProgressData(float time)
	{
		_arrowIsShow = false;
		_allArrowMatch = false;
		_analyzingmatch = false;
		
		_current_arrow_tag = 0;
		_listarrow.Clear ();
		_downprogress.SetAllArrowCombinationHide();
		// No new round is scheduled once fewer than 15 seconds of music remain.
		if (_dancecontrol.GetMusicLength() - _dancecontrol.GetCurrentMusicTime() >= 15)
		{
			StartCoroutine(WaitGameToShowArrow(time));
		}
	}

	public bool GetArrowIsShow()
	{
		return _arrowIsShow;
	}

	public void SetDanceCamera(bool state)
	{
		_dancecontrol.SetCameraDanceState (state);
	}
}
