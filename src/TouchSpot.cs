/*
 * Reacts to taps on a named spot of the pet. Per-spot click animations, sounds and event ids come
 * from a JSON resource parsed once into a static dictionary keyed by "objectName@sceneName", and
 * Start copies this spot's entry into the instance fields. Touch ignores taps while the pet
 * sleeps, moves, sits on the sofa or is in the dining room, opens the eat or sleep panel when the
 * status asks for it, and otherwise plays the click animation and applies its event's status
 * effects; the head outside the bedroom counts rapid taps for a longer reaction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using DAL;


public class TouchSpot : MonoBehaviour
{
    [System.Serializable]
    public class TouchSpotJSON
    {
        public string ce; //click event
        public string[] ac; //click animation
        public string[] sc;//click sound effect
        
        public string te; //touch event
        public string[] at; //touch animation
        public string[] st;//touch sound effect 

    }

    #region static methods

    static Dictionary<string, TouchSpotJSON> s_dict = new Dictionary<string, TouchSpotJSON>();
    static bool s_inited = false;

    public static void Init()
    {
        if (s_inited)
        {
            return;
        }
        // ReInit reloads unconditionally; Init loads only the first time.
        ReInit();
    }

    public static void ReInit()
    {
        s_inited = true;
        TextAsset asset = Resources.Load<TextAsset>("json/touchSpot");
        s_dict = JsonMapper.ToObject<Dictionary<string, TouchSpotJSON>>(asset.text);
    }

    #endregion static methods

    #region Instance data & methods

    public string CLickEventStr;
    public string[] AnimationsForClick = new string[0];
    public string[] SoundsForClick = new string[0];
    
    public string TouchEventStr;
    public string[] AnimationsForTouch = new string[0];
    public string[] SoundsForTouch = new string[0];

    void Start()
    {
        Init();
        ReLoadData();
    }

    public string GetTouchSpotKeyName()
    {
        // E.g. an object "HS_head" in "BedRoom_Scene" gives "HS_head@BedRoom_Scene".
        return name + "@" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    public bool ReLoadData()
    {
        string key = GetTouchSpotKeyName();
        // With no entry the inspector values stay and false is returned.
        if (s_dict.ContainsKey(key))
        {
            TouchSpotJSON ts = s_dict[key];
            CLickEventStr = ts.ce;
            TouchEventStr = ts.te;
            AnimationsForClick = ts.ac ?? new string[0];
            SoundsForClick = ts.sc;
            AnimationsForTouch = ts.at;
            // The other arrays, when missing in the json, become null; no Length check reads them.
            SoundsForTouch = ts.st;
            return true;
        }

        return false;
    }


    int tap_count = 0;

    bool _is_check_continue = false;

    public void Click(GLAniController anictl, GLMicController micctl, Vector3 point)
    {
       
    }

    IEnumerator CheckIsDoubleOrOneClick()
    {
       
            yield return new WaitForSeconds(1.0f);
            tap_count = 0;
    }

    void StopIsIEnumerator()
    {
        // The string form only stops coroutines started by name, which is why the timer is started
        // with the string as well.
        StopCoroutine("CheckIsDoubleOrOneClick");
    }


    void ClickAnimation(GLAniController anictl, GLMicController micctl)
    {
        // Nothing plays without click animations or a controller; the mic is stopped first so it
        // does not overlap the animation.
        if (AnimationsForClick.Length == 0 || anictl == null)
        {
            return;
        }
        if (micctl != null)
        {
            micctl.MStop();
        }
        string ac = anictl.MStartInteractiveAnimation(AnimationsForClick, SoundsForClick, false);
        DALEvent click_event = null;
        if (!string.IsNullOrEmpty(CLickEventStr))
        {
            // Status effects apply only when the spot has an event id and it resolves to an event.
            click_event = DALEvent.E_Touch(CLickEventStr);
            if (click_event != null)
            {
                DALPetStatus.UpdateStatusByEffectDict(click_event.StatusEffectDict);
            }
        }

        if (Debug.isDebugBuild) print("Click " + name + (click_event != null ? " " + click_event.EventStr : " noEvent") + " ac:" + ac);
    }

    public void Click(GLAniController anictl)
    {
        // Click path without a mic controller; ignored while the pet moves, and no event is
        // applied.
        if (DALPetInfo.IsMoving())
        {
            return;
        }
        if (AnimationsForClick.Length > 0 && anictl != null)
        {
            string ac = anictl.MStartInteractiveAnimation(AnimationsForClick, SoundsForClick, false);
            if (Debug.isDebugBuild) print("Click " + name + " ac:" + ac);
        }

    }
    public void Touch(GLAniController anictl, GLMicController micctl,Vector3 point)
    {
        if (DALPetInfo.IsSleeping())
        {
            return;
        }

        //处理吃 睡 动画

        StatusController statuscon = StatusController.GetSingleton();
        if (statuscon != null) {

            // Eat and sleep requests consume the tap even when no panel exists to show.
            switch (statuscon._CurrentStatus) { 
            
                case StatusController.EnumStatus.WANTEAT:

                    if (TipBombBoxScirpt.instace != null) {


                        TipBombBoxScirpt.instace.PanelShowEat(true);
                    }
                    return;

                case StatusController.EnumStatus.WANTSLEEP:

                    if (TipBombBoxScirpt.instace != null)
                    {


                        TipBombBoxScirpt.instace.PanelShowSleep(true);
                    }

                    return;

            }
        
        }
    
        if (DALPetInfo.IsMoving())
        {
            return;
        }

        if (DALPetInfo.IsSitSoFa())
        {
            return;
        }
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "DiningRoom_Scene") {

            return;
        }
        if (gameObject.name == "HS_head")
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "BedRoom_Scene")
            {
                if (_is_check_continue) {

                    if (micctl != null)
                    {
                        micctl.MStop();
                    }
                    anictl.MStartIdleContinueClick2();
                    //进行多次点击
                    return;
                }
                // Each tap restarts the one-second timer that zeroes tap_count, so taps at 0, 0.4
                // and 0.8 s reach 3 and trigger the long reaction, while a tap after a gap of over
                // a second starts counting again at 1.
                tap_count++;
                StopIsIEnumerator();
                StartCoroutine("CheckIsDoubleOrOneClick");
                if (tap_count >= 3)
                {
                    if (micctl != null)
                    {
                        micctl.MStop();
                    }

                    //只播放一次


                    anictl.MStartIdleContinueClick();
                    // While this is true, further head taps skip counting and play the follow-up;
                    // CheckIsContinue clears it after three seconds.
                    _is_check_continue = true;//3 秒 后 播放触发 动画
                    StartCoroutine(CheckIsContinue());

                    return;
                }
                else
                {
                    ClickAnimation(anictl, micctl);//播放一次的

                    return;
                }
            }
        }

        ClickAnimation(anictl, micctl);
    }

    IEnumerator CheckIsContinue() {

        yield return new WaitForSeconds(3.0f);
        _is_check_continue = false;   
    }

    public void HitTest(GLAniController anictl)
    {
        print("HitTest " + name + " " + anictl);
    }
    #endregion
}
