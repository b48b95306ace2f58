/*
 * Results panel. Show activates it and fills it from DanceControl with the best streak of each hit
 * kind, the best combo, the score, the song name and the pet name. It then grades the round and
 * awards coins. PanelBack returns DanceControl to the begin state, whose panel reset hides this
 * panel through Hide.
 */
using UnityEngine;

public class DancePanelEnd : MonoBehaviour 
{
    public DanceControl _dancecontrol;

    public UILabel _perfect;
    public UILabel _good;
    public UILabel _great;
    public UILabel _miss;

    public UILabel _combo;

    public UILabel _coin;

    public UISprite _reting;

    public UILabel _fraction;

    public UILabel _musicname;
    public UILabel _user_name;

	// Use this for initialization
	void Start () 
    {
	}

    public void PanelBack()
    {
        _dancecontrol.SetCurrentState(DanceControl.DanceState.DanceBegin);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        ChangeEndValue();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void ChangeEndValue()
    {
        // These labels show the longest run of each kind in a row, taken from the GetMax methods,
        // not totals.
        _perfect.text = _dancecontrol.GetMaxPerfect().ToString();

        _good.text = _dancecontrol.GetMaxGood().ToString();

        _great.text = _dancecontrol.GetMaxGreat().ToString();

        _miss.text = _dancecontrol.GetMaxMiss().ToString();

        _combo.text = _dancecontrol.GetMaxCombo().ToString();

        _fraction.text = _dancecontrol.GetCurrentFraction().ToString();

        _musicname.text = Commondata.music_list[_dancecontrol.GetCurrentMusicTag(), 0];

        _user_name.text = DAL.DALPetInfo.GetPetName();

        int reting = 1;
        // The grade comes from the miss ratio: up to 0.2 is A, up to 0.4 is B, and above that is
        // C; for example, 6 misses out of 20 gives 0.3, a B. If both totals are 0, the division
        // gives NaN, which fails both tests and gives C.
        float num = (float)_dancecontrol.GetCurrentAllMiss()/(float)_dancecontrol.GetCurrentAllProduct();
        if (num <= 0.2f)
        {
            reting = 1;
        }else if (num <= 0.4f)
        {
            reting = 2;
        }else{
            reting = 3;
        }
        if (reting == 1)
        {
            _reting.spriteName = "A";
        }else if (reting == 2)
        {
            _reting.spriteName = "B";
        }else if (reting == 3)
        {
            _reting.spriteName = "C";
        }

        int coin = 0;
        // Coins depend on difficulty and grade: Easy 50, 40 or 20, Normal 100, 80 or 20, and Hard
        // 250, 100 or 20 for A, B or C.
        switch (_dancecontrol.GetCurrentDifficulty())
        {
            case DanceControl.DanceDifficulty.Easy:
                if (reting == 1)
                {
                    coin = 50;
                }else if (reting == 2)
                {
                    coin = 40;
                }else if(reting == 3)
                {
                    coin = 20;
                }
                break;
            case DanceControl.DanceDifficulty.Normal:
                if (reting == 1)
                {
                    coin = 100;
                }
                else if (reting == 2)
                {
                    coin = 80;
                }
                else if (reting == 3)
                {
                    coin = 20;
                }
                break;
            case DanceControl.DanceDifficulty.Hard:
                if (reting == 1)
                {
                    coin = 250;
                }
                else if (reting == 2)
                {
                    coin = 100;
                }
                else if (reting == 3)
                {
                    coin = 20;
                }
                break;
            default:
                break;
        }
        _coin.text = coin.ToString();
        // The award is added to the pet's coins while the panel is filled, so every Show call
        // credits it.
        DAL.DALPetExp.AddCoin(coin);
    }
}
