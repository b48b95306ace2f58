/*
 * Each LateUpdate polls touch input, then the microphone state, then the pet's animation state,
 * and turns them into calls on the GLAniController and GLMicController found in the scene. Touches
 * that hit a collider go to TouchSpot, TouchSpotFace and TouchGift components. When the pet is not
 * busy, the microphone is stepped through a listen, record and play cycle. When no clip is
 * playing, an idle matching StatusController's current status is started.
 */
using UnityEngine;

public class GLIptController : MonoBehaviour
{
    public GLMicController _micctl;
    public GLAniController _anictl;
    public UnityEngine.Camera _uiCamera;
    private Ray m_ray = new Ray();
    private Ray m_rayUI = new Ray();
    private RaycastHit m_hit = default(RaycastHit);
    private Vector3 _begin_point = Vector3.zero;
    private Vector3 _move_point = Vector3.zero;
    /// <summary>
    /// Both controllers are looked up in Start, which overwrites any inspector values. The UI
    /// camera lookup swallows any exception and leaves _uiCamera null, which later code checks for.
    /// </summary>
    private void Start()
    {
        this._micctl = FindObjectOfType(typeof(GLMicController)) as GLMicController;
        this._anictl = FindObjectOfType(typeof(GLAniController)) as GLAniController;
        if ((Object)this._uiCamera == (Object)null)
        {
            try
            {
                this._uiCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<UnityEngine.Camera>();
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Handles at most one touch per frame, because the loop stops at the first touch in the Began,
    /// Moved or Ended phase. flag2, flag4 and flag3 record which of those phases it was.
    /// </summary>
    private void ProcessInput()
    {
        bool flag1 = false;
        bool flag2 = false;
        bool flag3 = false;
        bool flag4 = false;
        int index = 0;
        checked
        {
            for (; index < Input.touchCount; ++index)
            {
                if (flag1)
                    break;
                Touch touch = Input.GetTouch(index);
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        flag1 = true;
                        flag2 = true;
                        this.m_ray = UnityEngine.Camera.main.ScreenPointToRay((Vector3)touch.position);
                        this._begin_point = (Vector3)touch.position;
                        if ((Object)this._uiCamera != (Object)null)
                        {
                            this.m_rayUI = this._uiCamera.ScreenPointToRay((Vector3)touch.position);
                            continue;
                        }
                        continue;
                    // A Moved touch leaves m_ray as set by an earlier touch, so a face drag is
                    // tested against that older ray.
                    case TouchPhase.Moved:
                        flag1 = true;
                        flag4 = true;
                        continue;
                    case TouchPhase.Ended:
                        flag1 = true;
                        flag3 = true;
                        this._move_point = (Vector3)touch.position;
                        this.m_ray = UnityEngine.Camera.main.ScreenPointToRay((Vector3)touch.position);
                        continue;
                    default:
                        continue;
                }
            }
            // A hit within 1 unit along the UI camera ray cancels the touch. That ray is refreshed
            // only on Began, so Moved and Ended touches are tested against the ray from the last
            // Began.
            if ((Object)this._uiCamera != (Object)null && Physics.Raycast(this.m_rayUI, 1f))
                flag1 = false;
            if (!flag1)
                return;
            // On Began, TouchSpot gets Click with the start point; on Ended, it gets Touch with
            // the end point. Without a TouchSpot, a Began touch sends Click to the collider's
            // components.
            if (Physics.Raycast(this.m_ray, out this.m_hit))
            {
                TouchSpot component1 = this.m_hit.collider.GetComponent<TouchSpot>();
                if ((Object)component1 != (Object)null)
                {
                    if (flag2)
                        component1.Click(this._anictl, this._micctl, this._begin_point);
                    else if (flag3)
                        component1.Touch(this._anictl, this._micctl, this._move_point);
                }
                else if (flag2)
                    this.m_hit.collider.SendMessage("Click", SendMessageOptions.DontRequireReceiver);
                // Unlike TouchSpot, TouchSpotFace reacts to Began and Moved rather than to Ended.
                TouchSpotFace component2 = this.m_hit.collider.GetComponent<TouchSpotFace>();
                if ((Object)component2 != (Object)null)
                {
                    if (flag2)
                        component2.Click(this._anictl, this._micctl);
                    else if (flag4)
                        component2.Touch(this._anictl, this._micctl);
                }
                else if (flag2)
                    this.m_hit.collider.SendMessage("ClickFace", SendMessageOptions.DontRequireReceiver);
                TouchGift component3 = this.m_hit.collider.GetComponent<TouchGift>();
                if ((Object)component3 == (Object)null)
                    return;
                // Without a TouchSpot, the Click message above has already reached the gift.
                if (flag2 && (Object)component1 != (Object)null)
                    component3.Click();
                else if (flag3)
                    component3.Touch();
            }
        }
    }

    private void ProcessMicCtl()
    {
        // Runs only in the five room scenes and only when a mic controller exists. Sleeping stops
        // the microphone; otherwise flag marks the pet busy while any hotspot audio, the pet's own
        // sound or an interactive clip is playing.
        if ((Object)this._micctl == (Object)null || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "BedRoom_Scene" && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "CloakRoom_Scene" && (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "DiningRoom_Scene" && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "LivingRoom_Scene") && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "MakeUpRoom_Scene")
            return;
        if (DAL.DALPetInfo.IsSleeping())
        {
            this._micctl.MStop();
        }
        else
        {
            bool flag = false;
            if (AudioHotSpot.IsAnyHotSpotPlaying())
                flag = true;
            if (this._anictl.IsSoundPlaying())
                flag = true;
            if (this._anictl.IsInteractiveAnimationPlaying())
                flag = true;
            // NONE and LISTEN advance only when the pet is not busy. RECORD moves to PLAY
            // regardless of flag, and PLAY returns to LISTEN once the mic controller reports it is
            // done.
            switch (this._micctl._Status)
            {
                case GLMicController.StatusEnum.NONE:
                    if (flag)
                        break;
                    if (!this._anictl.IsInteractiveAnimationPlaying())
                    {
                        this._micctl.MStartListen(0.3f);
                        break;
                    }
                    break;
                case GLMicController.StatusEnum.LISTEN:
                    if (flag || !this._micctl.IsFromListenToRecord())
                        break;
                    this._micctl.MStartRecord();
                    this._anictl.MStartMicRecordAnimation();
                    break;
                case GLMicController.StatusEnum.RECORD:
                    if (!this._micctl.IsFromRecordToPlay())
                        break;
                    this._micctl.MStartPlay();
                    this._anictl.MStartMicSpeakAnimation();
                    break;
                case GLMicController.StatusEnum.PLAY:
                    if (!this._micctl.IsFromPlayToListen())
                    {
                        // While playback lasts this runs every frame, restarting the speak clip
                        // whenever it has ended.
                        this._anictl.SetMouseOpenNormalSize(this._micctl._TalkValNormal);
                        break;
                    }
                    this._micctl.MStartListen(0.3f);
                    this._anictl.MStopAll();
                    break;
            }
        }
    }

    private void PrcoessAniCtl()
    {
        // Starts an idle only when no clip is playing, so a clip started by input or the
        // microphone runs to its end first. Any status other than want-eat, want-sleep and
        // not-happy, or a missing StatusController, gives the normal idle.
        if ((Object)this._anictl == (Object)null || this._anictl.IsAnimationPlaying())
            return;
        StatusController singleton = StatusController.GetSingleton();
        if ((Object)singleton == (Object)null)
        {
            this._anictl.MStartIdleAnimation();
        }
        else
        {
            switch (singleton._CurrentStatus)
            {
                case StatusController.EnumStatus.WANTEAT:
                    this._anictl.MStartIdleWantEat();
                    break;
                case StatusController.EnumStatus.WANTSLEEP:
                    this._anictl.MStartIdleWantSleep();
                    break;
                case StatusController.EnumStatus.NOTHAPPY:
                    this._anictl.MStartIdleNotHappy();
                    break;
                default:
                    this._anictl.MStartIdleAnimation();
                    break;
            }
        }
    }

    private void LateUpdate()
    {
        // Nothing runs while the pointer is over UGUI. Input is handled before the idle check, so
        // if a touch starts a clip this frame, PrcoessAniCtl skips.
        if (Commondata.IsMouseOveUGUI)
            return;
        this.ProcessInput();
        this.ProcessMicCtl();
        this.PrcoessAniCtl();
    }

    public void ResetCharaterAction()
    {
        if ((Object)this._micctl != (Object)null)
            this._micctl.MStop();
        if ((Object)this._anictl != (Object)null)
            this._anictl.MStopAll();
        // After both controllers are stopped no clip is playing, so this starts an idle at once.
        this.PrcoessAniCtl();
    }
}
