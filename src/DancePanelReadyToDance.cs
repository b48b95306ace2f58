/*
 * Counts down 3, 2, 1 and "Go" once a second while active, then switches DanceControl to Dance and
 * deactivates itself. DanceControl starts it through StartReadyCountDown ten seconds into the
 * ready state.
 */
using UnityEngine;

public class DancePanelReadyToDance : MonoBehaviour 
{
    public UILabel _label;
    public DanceControl _dancecontrol;
    float _time_add = 0;
    int _begin_num = 3;
    void Start()
    {
        _begin_num = 3;
    }

    void Update()
    {
        ChangeUIlabel();
    }

    void ChangeUIlabel()
    {
        _time_add += Time.deltaTime;
        // Each full second lowers the count: "3" shows first, then 2, 1 and "Go" at 0, and
        // reaching -1 hands over to the dance, about four seconds in all.
        if (_time_add >= 1f)
        {
            _time_add = 0;
            _begin_num--;
            if (_begin_num <= -1)
            {
                ChangeToDanceState();
            }else if (_begin_num <= 0)
            {
                _label.text = "Go";
            }else{
                _label.text = _begin_num.ToString();
            }
        }
    }

    void ChangeToDanceState()
    {
        // The count is reset before deactivating so the next activation starts from 3 again.
        _begin_num = 3;
        _dancecontrol.SetCurrentState(DanceControl.DanceState.Dance);
        gameObject.SetActive(false);
    }

    public void StartReadyCountDown()
    {
        _label.text = "3";
        gameObject.SetActive(true);
    }
}
