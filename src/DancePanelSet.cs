/*
 * Drives a dance settings panel that edits a pending copy of the difficulty and music choice. Show
 * loads both values from DanceControl into _state and _current_tag. Button handlers change only
 * that copy, updating the label and stars or the music highlights. Sure writes both back before
 * hiding, while Close hides without writing anything.
 */
using UnityEngine;
using DB;

public class DancePanelSet:MonoBehaviour
{
	public DanceControl _dancecontrol;
	public UILabel _difficulty;
	public UIButton _star1;
	public UIButton _star2;
	public UIButton _star3;

	/// <summary>
	/// Pending difficulty; it reaches DanceControl only through Sure.
	/// </summary>
	private DanceControl.DanceDifficulty _state;

	public DanceMusic[] _dancemuisc_list;
	int _current_tag;

	void Start()
	{

	}

	public void Show()
	{
		gameObject.SetActive(true);
		ChangeDifficultyValue(_dancecontrol.GetCurrentDifficulty());
		ChangeMusicValue(_dancecontrol.GetCurrentMusicTag());
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		_dancecontrol.SetDancePanelSetHide();
	}

	public void Close()
	{
		Hide();
	}

	public void Sure()
	{
		_dancecontrol.SetCurrentDifficulty(_state);
		_dancecontrol.SetCurrentMusicTag(_current_tag);
		Hide();
	}


	/// <summary>
	/// Button callback. The clicked object's name must be "1", "2" or "3". int.Parse throws on a
	/// non-numeric name, and any other number changes nothing.
	/// </summary>
	public void SetDifficulty(GameObject tag)
	{
		int num = int.Parse(tag.gameObject.name);
		switch (num)
		{
		case 1:
			ChangeDifficultyValue(DanceControl.DanceDifficulty.Easy);
			break;
		case 2:
			ChangeDifficultyValue(DanceControl.DanceDifficulty.Normal);
			break;
		case 3:
			ChangeDifficultyValue(DanceControl.DanceDifficulty.Hard);
			break;

		}
	}

	void ChangeDifficultyValue(DanceControl.DanceDifficulty state)
	{
		_state = state;
		switch(_state)
		{
		case DanceControl.DanceDifficulty.Easy:
			_difficulty.gameObject.GetComponent<I2.Loc.Localize>().SetTerm("Easy");
			ChangeStar(1);
			break;
		case DanceControl.DanceDifficulty.Normal:
			_difficulty.gameObject.GetComponent<I2.Loc.Localize>().SetTerm("Normal");
			ChangeStar(2);
			break;
		case DanceControl.DanceDifficulty.Hard:
			_difficulty.gameObject.GetComponent<I2.Loc.Localize>().SetTerm("Hard");
			ChangeStar(3);
			break;
		}
	}

	/// <summary>
	/// Star 1 is always "star_1". The first num stars get "star_1" and the rest "star_2", so 2
	/// gives star_1, star_1, star_2.
	/// </summary>
	void ChangeStar(int num)
	{
		switch(num)
		{
		case 1:
			_star1.normalSprite = "star_1";
			_star2.normalSprite = "star_2";
			_star3.normalSprite = "star_2";
			break;
		case 2:
			_star1.normalSprite = "star_1";
			_star2.normalSprite = "star_1";
			_star3.normalSprite = "star_2";
			break;
		case 3:
			_star1.normalSprite = "star_1";
			_star2.normalSprite = "star_1";
			_star3.normalSprite = "star_1";
			break;
		}
	}

	public void SetMusic(GameObject obj)
	{
		// Object names are 1-based while music tags are 0-based, so an object named "2" selects
		// index 1.
		int num = int.Parse(obj.name) - 1;
		ChangeMusicValue(num);
	}

	void ChangeMusicValue(int tag)
	{
		_current_tag = tag;
		for (int i = 0; i < _dancemuisc_list.Length; i++)
		{
			// Each entry is given its own index again on every change, then flagged as selected
			// only if it matches _current_tag. A tag outside the array leaves none selected.
			_dancemuisc_list[i].SetMusicValue(i);
			if(_current_tag == i)
			{
				_dancemuisc_list[i].SetMusicIsCurrentSelect(true);
			}
			else
			{
				_dancemuisc_list[i].SetMusicIsCurrentSelect(false);
			}
		}
	}
}
