/*
 * Runs a three-step first-play tutorial that is kept on or off in PlayerPrefs under "DanceHow", on
 * by default. Start shows step 1 after half a second. The begin panel's start button finishes step
 * 1, an up press finishes step 2, and a beat press finishes step 3. ShowStep shows each step at
 * most once: it moves the pointer to that step's anchor and starts the step's animation. Finishing
 * a step hides the pointer. Finishing step 3 also ends the tutorial and stores 0, so it is skipped
 * on later runs.
 */
using UnityEngine;
using System.Collections;

public class DanceHowToPlay : MonoBehaviour 
{
    public Transform _positon1;
    public Transform _positon2;
    public Transform _positon3;

    public Transform _panshouzhi;

    public Transform _button_up;

    public Transform _uparrow;

    public Transform _throw;

    public AnimationClip _animation;
    public AnimationClip _lastanimation;

    bool is_show_howtoplay = false;

    /// <summary>
    /// One-shot guards: ShowStep clears each one after showing that step, so a step appears at most
    /// once per scene load.
    /// </summary>
    bool is_show_step1 = true;
    bool is_show_step2 = true;
    bool is_show_step3 = true;

    /// <summary>
    /// True only between a step being shown and being finished; the button handlers check these to
    /// decide which press completes a step.
    /// </summary>
    bool is_step1 = false;
    bool is_step2 = false;
    bool is_step3 = false;
	// Use this for initialization
	void Start () 
    {
        is_show_howtoplay = getIsShow();
        if (is_show_howtoplay)
        {
            StartCoroutine(WaitToShow());
        }
	}

    IEnumerator WaitToShow()
    {
        yield return new WaitForSeconds(0.5f);
        ShowStep(1);
    }

    bool getIsShow()
    {
        bool var = false;
        // A missing key reads as 1, so the tutorial shows when nothing is stored; any stored value
        // other than 1 turns it off.
        if (PlayerPrefs.GetInt("DanceHow",1) == 1)
        {
            var = true;
        }else{
            var = false;
        }
        return var;
    }

    public bool GetIsShowHowToPlay()
    {
        return is_show_howtoplay;
    }

    public void ShowStep(int step)
    {
        // Does nothing once the tutorial is off, whether that came from PlayerPrefs or from
        // finishing step 3.
        if (!is_show_howtoplay)
        {
            return;
        }
        switch (step)
        {
            case 1:
                if (is_show_step1)
                {
                    ShowStep1();
                    is_show_step1 = false;
                }    
                break;
            case 2:
                if (is_show_step2)
                {
                    ShowStep2();
                    is_show_step2 = false;
                }    
                break;
            case 3:
                if (is_show_step3)
                {
                    ShowStep3();
                    is_show_step3 = false;
                }
                break;
        }
    }

    /// <summary>
    /// Unlike ShowStep, this does not check the tutorial flag or whether the step was shown; the
    /// button and begin-panel callers check the tutorial state first.
    /// </summary>
    public void FinishedStep(int step)
    {
        switch (step)
        {
            case 1:
                Step1IsFinish();
                break;
            case 2:
                Step2IsFinish();
                break;
            case 3:
                Step3IsFinish();
                break;
        }
    }

    void ShowStep1()
    {
        _panshouzhi.gameObject.SetActive(true);
        _panshouzhi.position = _positon1.position;
        is_step1 = true;
    }

    void Step1IsFinish()
    {
        _panshouzhi.gameObject.SetActive(false);
        is_step1 = false;
    }
    void ShowStep2()
    {
        _panshouzhi.gameObject.SetActive(true);
        _panshouzhi.position = _positon2.position;
        // The arrow animation is optional; without an Animation component, the step still shows
        // the pointer.
        if (_uparrow.gameObject.GetComponent<Animation>())
        {
            _uparrow.gameObject.GetComponent<Animation>().clip = _animation;
            _uparrow.gameObject.GetComponent<Animation>().Play();
        }
        is_step2 = true;
    }

    void Step2IsFinish()
    {
        _panshouzhi.gameObject.SetActive(false);
        if (_uparrow.gameObject.GetComponent<Animation>())
        {
            // The clip is swapped back to _lastanimation without playing it, and the scale is
            // reset so the arrow returns to normal size.
            _uparrow.gameObject.GetComponent<Animation>().clip = _lastanimation;
            _uparrow.localScale = new Vector3(1, 1, 1);
        }
        is_step2 = false;
    }

    void ShowStep3()
    {
        _panshouzhi.gameObject.SetActive(true);
        _panshouzhi.position = _positon3.position;
        if (_throw.gameObject.GetComponent<Animation>())
        {
            _throw.gameObject.GetComponent<Animation>().enabled = true;
            _throw.gameObject.GetComponent<Animation>().Play();
        }
        is_step3 = true;
    }

    void Step3IsFinish()
    {
        _panshouzhi.gameObject.SetActive(false);
        is_step3 = false;
        // Clearing the flag lifts the tutorial gating on all the buttons, and the PlayerPrefs
        // value keeps the tutorial off for later runs.
        is_show_howtoplay = false;
        if (_throw.gameObject.GetComponent<Animation>())
        {
            _throw.gameObject.GetComponent<Animation>().enabled = false;
            _throw.localScale = new Vector3(1, 1, 1);
        }
        PlayerPrefs.SetInt("DanceHow",0);
    }
    public bool GetIsStep1()
    {
        return is_step1;
    }

    public bool GetIsStep2()
    {
        return is_step2;
    }

    public bool GetIsStep3()
    {
        return is_step3;
    }
}
