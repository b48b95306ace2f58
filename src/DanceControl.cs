/*
 * Runs a dance round as a state machine and keeps its scores. SetCurrentState stores the new state
 * and runs that state's panel setup. It then passes the state to the girl animation, the music and
 * the camera, so every change reaches all three. Other parts move the round on by calling
 * SetCurrentState again: the begin panel goes to ready, a ten-second wait starts the countdown,
 * the countdown goes to Dance, and DanceEndReady moves to DanceEnd after five seconds. Hit results
 * arrive through SetGood, SetGreate, SetPerfect and SetMiss, which update the streaks and score
 * that the end panel reads.
 */
using UnityEngine;
using System.Collections;

public class DanceControl : MonoBehaviour
{
    public enum DanceDifficulty
    {
        Easy,
        Normal,
        Hard
    }
    /// <summary>
    /// Public and serialized, so the starting state comes from the Inspector; Start applies it
    /// through SetCurrentState so its panels and animations are set up.
    /// </summary>
    public DanceState _current_state;

    public DanceDifficulty _current_difficulty;

    /// <summary>
    /// Row index into Commondata.music_list; the begin and end panels read column 0 of that row as
    /// the song name.
    /// </summary>
    int _current_muisc=0;

    /// <summary>
    /// Running score; SetCurrentFraction adds to it, and only ResetData sets it back to zero.
    /// </summary>
    int _current_fraction = 0;

    public enum DanceState
    {
        DanceBegin,
        DanceReady,
        Dance,
        DanceShowTime,
        DanceEndReady,
        DanceEnd,
    }
    public DanceGirl _dancegirl;
    public DanceSoundManager _dancesoundmanager;
    public DanceCameraControl _dancecameracontrol;
    public DancePanelReadyToDance _dancepanelready;
    public DancePanelBeginToReady _dancepanelbegin;
    public DancePanelShowEffect _dancepanelshoweffect;
    public DanceButtonControl _dancebuttoncontrol;
    public DanceProgressControl _danceprogresscontrol;
    public DancePanelBegin _panelbegin;
    public DancePanelEnd _panelend;
    void Awake()
    {
        if (!DAL.DALPetInfo.UseSound)
        {
            
        }
    }
	// Use this for initialization
	void Start () 
    {
        SetCurrentState(_current_state);
	}

    public DanceState GetCurrentState()
    {
        return _current_state;
    }

    public void SetCurrentState(DanceState state)
    {
        _current_state = state;
        CheckDanceState();
    }

    public DanceDifficulty GetCurrentDifficulty()
    {
        return _current_difficulty;
    }

    public void SetCurrentDifficulty(DanceDifficulty state)
    {
        _current_difficulty = state;
    }

    public int GetCurrentMusicTag()
    {
        return _current_muisc;
    }

    public void SetCurrentMusicTag(int tag)
    {
        _current_muisc = tag;
    }

    public int GetCurrentFraction()
    {
        return _current_fraction;
    }

    public void SetCurrentFraction(int var)
    {
        // This adds rather than assigns: good, great and perfect add 5, 10 and 20, so two perfects
        // and a good give 45.
        _current_fraction += var;
    }
    
    public void SetCameraDanceState(bool var)
    {
        _dancecameracontrol.ChangeCameraDanceState(var);
    }
	
    void CheckDanceState()
    {
        // The three notifications after the switch run for every state, including states with no
        // case here, such as DanceShowTime.
        switch (_current_state)
        {
            case DanceState.DanceBegin:
                DanceBegin();
                break;
            case DanceState.DanceReady:
                DanceReady();
                break;
            case DanceState.Dance:
                Dance();
                break;
            case DanceState.DanceEndReady:
                DanceEndReady();
                break;
            case DanceState.DanceEnd:
                DanceEnd();
                break;
            default:
                break;
        }
        _dancegirl.SetGirlDanceAnimation(_current_state);
        _dancesoundmanager.SetGirlDanceMusic(_current_state);
        _dancecameracontrol.SetGirlDanceCamera(_current_state);
    }
    #region DanceBegin
    void DanceBegin()
    {
        SetVisibleHide();
        // The null checks let a scene leave out this panel; SetVisibleHide has just deactivated
        // it, so it is reactivated every time.
        if (_panelbegin != null)
        {
            if (!_panelbegin.gameObject.activeSelf)
            {
               
                _panelbegin.gameObject.SetActive(true);
            }
        }
    }
    #endregion
    #region DanceReady
    void DanceReady()
    {
        SetVisibleHide();
        ResetData();
        _dancepanelbegin.StartToReady();
        _danceprogresscontrol.ClearAllData();
        // Scores are cleared before the begin-to-ready fade starts; the countdown panel appears
        // later through the coroutine.
        StartCoroutine(WaitDanceReadyToDance());
    }

    IEnumerator WaitDanceReadyToDance()
    {
        // After ten seconds the countdown panel is started, and that panel, not this class, later
        // switches the state to Dance.
        yield return new WaitForSeconds(10);
        _dancepanelready.StartReadyCountDown();
    }
    #endregion
    #region Dance
    void Dance()
    {
        SetVisibleHide();
        if (_dancebuttoncontrol != null)
        {
            if (!_dancebuttoncontrol.gameObject.activeSelf)
            {

                _dancebuttoncontrol.gameObject.SetActive(true);
            }
        }
        if (_danceprogresscontrol != null)
        {
            // SetVisibleHide has just deactivated the progress control, so BeginToDance runs on
            // every entry to Dance.
            if (!_danceprogresscontrol.gameObject.activeSelf)
            {
                _danceprogresscontrol.gameObject.SetActive(true);
                _danceprogresscontrol.BeginToDance();
            }
        }
        if (_dancepanelshoweffect != null)
        {
            if (!_dancepanelshoweffect.gameObject.activeSelf)
            {
                _dancepanelshoweffect.gameObject.SetActive(true);
            }
        }
    }

    IEnumerator WaitDanceToEndReady(float time)
    {
        yield return new WaitForSeconds(time);
        SetCurrentState(DanceState.DanceEndReady);
    }

    void DanceShowTime()
    {
 
        SetVisibleHide();
        StartCoroutine(WaitShowTimeToDance(10));
    }
    IEnumerator WaitShowTimeToDance(float time)
    {
        yield return new WaitForSeconds(time);
        SetCurrentState(DanceState.Dance);
    }


    #endregion
    #region DanceEndReady
    void DanceEndReady()
    {
        SetVisibleHide();
        // Pauses five seconds before moving to DanceEnd, which shows the results.
        StartCoroutine(WaitEndReadyToEnd(5));
    }
    IEnumerator WaitEndReadyToEnd(float time)
    {
        yield return new WaitForSeconds(time);
        SetCurrentState(DanceState.DanceEnd);
    }
    #endregion
    #region DanceEnd
    void DanceEnd()
    {
        SetVisibleHide();
        if (_panelend != null)
        {
            if (!_panelend.gameObject.activeSelf)
            {

                // Show both activates the end panel and fills in its results from this class's
                // counters.
                _panelend.Show();
            }
        }
    }
    #endregion
    /// <summary>
    /// Every state handler starts here, so only the panels a state turns back on stay visible; the
    /// end panel is hidden through its own Hide method.
    /// </summary>
    void SetVisibleHide()
    {
        if (_dancebuttoncontrol != null)
        {
            _dancebuttoncontrol.gameObject.SetActive(false);
        }
        if (_dancepanelshoweffect != null)
        {
            _dancepanelshoweffect.gameObject.SetActive(false);
        }
        if (_danceprogresscontrol != null)
        {
            _danceprogresscontrol.gameObject.SetActive(false);
        }
        if (_panelbegin != null)
        {
            _panelbegin.gameObject.SetActive(false);
        }
        if (_panelend != null)
        {
            _panelend.Hide();
        }
    }
    /// <summary>
    /// Lets other code make the begin panel read the difficulty and song again from this class.
    /// </summary>
    public void SetDancePanelSetHide()
    {
        _panelbegin.PanelResetData();
    }

    /// <summary>
    /// Clears every streak, maximum, total and the score; it is called only on entering DanceReady,
    /// so each round starts from zero.
    /// </summary>
    void ResetData()
    {
        _current_good = 0;
        _max_good = 0;

        _current_great = 0;
        _max_great = 0;

        _current_perfect = 0;
        _max_perfect = 0;

        _current_miss = 0;
        _max_miss = 0;

        _current_combo = 0;
        _max_combo = 0;

        _current_all_product = 0;
        _current_all_miss = 0;

        _current_fraction = 0;
    }

    /// <summary>
    /// Totals added by other code; the end panel divides misses by the product total to get the
    /// letter grade.
    /// </summary>
    int _current_all_product = 0;
    int _current_all_miss = 0;
    public int GetCurrentAllProduct()
    {
        return _current_all_product;
    }

    public void SetCurrentAllProduct(int num)
    {
        _current_all_product += num;
    }

    public int GetCurrentAllMiss()
    {
        return _current_all_miss;
    }

    public void SetCurrentAllMiss(int num)
    {
        _current_all_miss += num;
    }

    /// <summary>
    /// Current run of hits without a miss; only SetMiss and ResetData clear it, and the longest run
    /// is kept in _max_combo.
    /// </summary>
    int _current_combo = 0;

    int _max_combo = 0;

    public int GetMaxCombo()
    {
        return _max_combo;
    }

    int _current_miss = 0;
    int _max_miss = 0;
    /// <summary>
    /// A miss ends every hit streak and the combo but extends the miss streak. For example, a hit
    /// then two misses gives _current_miss 2 and _max_miss 2. The girl's miss animation also stores
    /// the clip time the dance resumes from.
    /// </summary>
    public void SetMiss()
    {
        _dancegirl.PlayMiss();
        _current_good = 0;
        _current_great = 0;
        _current_perfect = 0;
        _current_combo = 0;
        _current_miss++;
        if (_current_miss > _max_miss)
        {
            _max_miss = _current_miss;
        }
        _dancepanelshoweffect.ShowMiss(_current_miss);
    }

    public int GetMaxMiss()
    {
        return _max_miss;
    }

    int _current_good = 0;
    int _max_good = 0;
    /// <summary>
    /// Each hit kind keeps its own consecutive count, which is separate from the combo. For
    /// example, good, good, great leaves _max_good 2, _current_good 0, _max_great 1 and combo 3,
    /// and adds 20 to the score. The maximums only grow until ResetData.
    /// </summary>
    public void SetGood()
    {
        SetCurrentFraction(5);

        _current_good++;
        _current_great = 0;
        _current_perfect = 0;
        _current_miss = 0;
        _current_combo++;

        if (_current_combo > _max_combo)
        {
            _max_combo = _current_combo;
        }

        if (_current_good > _max_good)
        {
            _max_good = _current_good;
        }
        _dancepanelshoweffect.ShowGood(_current_good);
        _dancepanelshoweffect.ShowCombo(_current_combo);
    }

    public int GetMaxGood()
    {
        return _max_good;
    }

    int _current_great = 0;
    int _max_great = 0;
    /// <summary>
    /// Same pattern as SetGood, with 10 points and the great streak.
    /// </summary>
    public void SetGreate()
    {
        SetCurrentFraction(10);
        _current_good = 0;
        _current_great++;
        _current_perfect = 0;
        _current_combo++;
        _current_miss = 0;
        if (_current_combo > _max_combo)
        {
            _max_combo = _current_combo;
        }
        if (_current_great > _max_great)
        {
            _max_great = _current_great;
        }
        _dancepanelshoweffect.ShowGreat(_current_great);
        _dancepanelshoweffect.ShowCombo(_current_combo);
    }

    public int GetMaxGreat()
    {
        return _max_great;
    }

    int _current_perfect = 0;
    int _max_perfect = 0;
    /// <summary>
    /// Same pattern, with 20 points and the perfect streak.
    /// </summary>
    public void SetPerfect()
    {
        SetCurrentFraction(20);
        _current_good = 0;
        _current_great = 0;
        _current_perfect++;
        _current_combo++;
        _current_miss = 0;
        if (_current_combo > _max_combo)
        {
            _max_combo = _current_combo;
        }
        if (_current_perfect > _max_perfect)
        {
            _max_perfect = _current_perfect;
        }
        _dancepanelshoweffect.ShowPerfect(_current_perfect);
        _dancepanelshoweffect.ShowCombo(_current_combo);
    }

    public int GetMaxPerfect()
    {
        return _max_perfect;
    }

    public float GetCurrentMusicTime()
    {
        return _dancesoundmanager.GetCurrentMusicTime();
    }

    public float GetMusicLength()
    {
        return _dancesoundmanager.GetMusicLength();
    }

    public void PlaySound(AudioClip _clip)
    {
        _dancesoundmanager.PlaySound(_clip);
    }
}
