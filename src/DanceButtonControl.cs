/*
 * Turns on-screen button presses into game input. Each arrow or beat press is passed to the
 * progress control and plays its own clip through DanceControl's sound manager. The camera button
 * flips a flag that sets both the button sprite and the progress control's camera mode. The
 * tutorial gates the presses: while it runs, the left, right and down arrows are ignored, the up
 * arrow finishes step 2, and the beat finishes step 3.
 */
using UnityEngine;

public class DanceButtonControl : MonoBehaviour
{
    public DanceProgressControl _danceprogresscontrol;
    public DanceHowToPlay _dancehowtoplay;

    public DanceControl _dancecontrol;

    public AudioClip _clipup;
    public AudioClip _clipdown;
    public AudioClip _clipleft;
    public AudioClip _clipright;
    public AudioClip _beat;

    public UIButton _buttoncamera;
    /// <summary>
    /// Starts true, so the first press of the camera button switches it to false and shows the
    /// "Camera_2" sprite.
    /// </summary>
    bool is_camera = true;
    void Start()
    {
    }

    public void ButtonUp()
    {
        // Up is the only arrow accepted during the tutorial; while step 2 is active it completes
        // that step and is then handled like any other press.
        if (_dancehowtoplay.GetIsShowHowToPlay()&&_dancehowtoplay.GetIsStep2())
        {
            _dancehowtoplay.FinishedStep(2);
        }
        _danceprogresscontrol.SetCurrentArrow(DanceProgressControl.ArrowOrientation.UP);
        _dancecontrol.PlaySound(_clipup);
    }

    public void ButtonDown()
    {
        if (_dancehowtoplay.GetIsShowHowToPlay())
        {
            return;
        }
        _danceprogresscontrol.SetCurrentArrow(DanceProgressControl.ArrowOrientation.Down);
        _dancecontrol.PlaySound(_clipdown);
    }

    public void ButtonLeft()
    {
        if (_dancehowtoplay.GetIsShowHowToPlay())
        {
            return;
        }
        _danceprogresscontrol.SetCurrentArrow(DanceProgressControl.ArrowOrientation.Left);
        _dancecontrol.PlaySound(_clipleft);
    }

    public void ButtonRight()
    {
        if (_dancehowtoplay.GetIsShowHowToPlay())
        {
            return;
        }
        _danceprogresscontrol.SetCurrentArrow(DanceProgressControl.ArrowOrientation.Right);
        _dancecontrol.PlaySound(_clipright);
    }

    public void ButtonBeat()
    {
        // While tutorial step 2 waits for an up press, a beat press is swallowed with no scoring
        // and no sound.
        if (_dancehowtoplay.GetIsShowHowToPlay()&&_dancehowtoplay.GetIsStep2())
        {
            return;
        }
        if (_dancehowtoplay.GetIsShowHowToPlay() && _dancehowtoplay.GetIsStep3())
        {
            _dancehowtoplay.FinishedStep(3);
        }
        _danceprogresscontrol.Beat();
        _dancecontrol.PlaySound(_beat);
    }

    public void ButtonCamera()
    {
        if (is_camera)
        {
            is_camera = false;
        }else{
            is_camera = true;
        }
        ChangeCamerState();
    }

    void ChangeCamerState()
    {
        // The sprite and the progress control's camera mode are both set from the same flag here,
        // so they stay in agreement after every toggle.
        if (is_camera)
        {
            _buttoncamera.normalSprite = "Camera_1";
        }else{
            _buttoncamera.normalSprite = "Camera_2";
        }
        _danceprogresscontrol.SetDanceCamera(is_camera);
    }
}
