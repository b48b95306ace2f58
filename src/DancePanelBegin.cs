/*
 * Start panel of a round. It shows the chosen song's name and the difficulty as a localized term
 * plus one to three filled stars, both read from DanceControl. Its buttons either start the round
 * by switching DanceControl to DanceReady or open the settings panel. The labels are filled at
 * Start and again whenever PanelResetData is called.
 */
using UnityEngine;

public class DancePanelBegin : MonoBehaviour 
{
    public DanceControl _dancecontrol;
    public DancePanelSet _dancepanelset;
    public DanceHowToPlay _dancehowtoplay;

    public UILabel _music_name;
    public UILabel _difficult;
    public UISprite _star1;
    public UISprite _star2;
    public UISprite _star3;

	// Use this for initialization
	void Start () 
    {
        ChangeBeginValue();
	}

    public void PanelBegin()
    {
        // Pressing start completes tutorial step 1 and then goes ahead even during the tutorial,
        // unlike the settings button, which is blocked.
        if (_dancehowtoplay.GetIsShowHowToPlay())
        {
            _dancehowtoplay.FinishedStep(1);
        }
        _dancecontrol.SetCurrentState(DanceControl.DanceState.DanceReady);
    }

    public void PanelSet()
    {
        if (_dancehowtoplay.GetIsShowHowToPlay())
        {
            return;
        }
        _dancepanelset.Show();
    }

    public void PanelResetData()
    {
        ChangeBeginValue();
    }


    void ChangeBeginValue()
    {
        // Each difficulty maps to a localization term and a star count: Easy 1, Normal 2, Hard 3.
        switch (_dancecontrol.GetCurrentDifficulty())
        {
            case DanceControl.DanceDifficulty.Easy:
                _difficult.gameObject.GetComponent<I2.Loc.Localize>().SetTerm("Easy", null);
                ChangeStar(1);
                break;
            case DanceControl.DanceDifficulty.Normal:
                _difficult.gameObject.GetComponent<I2.Loc.Localize>().SetTerm("Normal", null);
                ChangeStar(2);
                break;
            case DanceControl.DanceDifficulty.Hard:
                _difficult.gameObject.GetComponent<I2.Loc.Localize>().SetTerm("Hard", null);
                ChangeStar(3);
                break;
        }
        _music_name.text = Commondata.music_list[_dancecontrol.GetCurrentMusicTag(), 0];
    }

    void ChangeStar(int num)
    {
        // "star_1" marks earned stars and "star_2" the rest, so 2 fills the first two; numbers
        // outside 1 to 3 leave the sprites unchanged.
        switch (num)
        {
            case 1:
                _star1.spriteName = "star_1";
                _star2.spriteName = "star_2";
                _star3.spriteName = "star_2";
                break;
            case 2:
                _star1.spriteName = "star_1";
                _star2.spriteName = "star_1";
                _star3.spriteName = "star_2";
                break;
            case 3:
                _star1.spriteName = "star_1";
                _star2.spriteName = "star_1";
                _star3.spriteName = "star_1";
                break;
            default:
                break;
        }
    }
}
