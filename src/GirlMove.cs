/*
 * Moves a navmesh character in response to touch and steers a camera toward where it is heading.
 * Update reads the first touch. A release 25 pixels or more from its start is a swipe that plays
 * an interactive animation chosen by direction. A shorter one is a tap, which raycasts into the
 * scene and sends the character to a ground point or a sofa point. CheckMove watches for arrival.
 * At a sofa it disables the agent, snaps the character onto the sofa point and runs the sit
 * animations in a coroutine. Shared moving and sitting flags in DALPetInfo gate swipes and sofa
 * taps, and is_zoomin/is_zoomout drive a camera lerp.
 */
using UnityEngine;
using DAL;
using System;
using System.Collections;
using UnityEngine.AI;

public class GirlMove : MonoBehaviour
{
    private UnityEngine.AI.NavMeshAgent nav;
    private Vector3 _begin_point = Vector3.zero;
    private GLAniController _anictl;
    private bool is_move = false;
    private bool is_movesofa = false;
    public GameObject _safa_point;//宠物初始化睡觉点
    /// <summary>
    /// Indexed by sofaPointTag: taps on sofas 1 and 2 both use index 0, sofas 3 and 4 use indexes 2
    /// and 3.
    /// </summary>
    public GameObject[] _safa_points;//宠物坐下瞬移点
    private int sofaPointTag = 0;//瞬移点Tag标记
    /// <summary>
    /// GoToMove keeps the current rotation and the rotation facing the target here.
    /// </summary>
    private Quaternion start_r, end_r;//转身控制
    /// <summary>
    /// Clip name arrays passed to the animation controller for each swipe direction; the paired
    /// sound arrays are empty.
    /// </summary>
    private string[] Touchleft = { "kick_25" };//左转
    private string[] SoundsTouchleft = { };//
    private string[] TouchRight = { "kick_21" };//右转
    private string[] SoundsTouchRight = { };//
    private string[] TouchBack = { "jump_10" };//回头
    private string[] SoundsTouchBack = { };//
    private string[] TouchFront = { "pose_00" };//回头
    private string[] SoundsTouchFront = { };//
    private string[] TouchFront1 = { "pose_01" };//回头
    private string[] SoundsTouchFront1 = { };//

    private Vector3 end_position=Vector3.zero;
    private Vector3 _target_pos = Vector3.zero;
    /// <summary>
    /// True for the 2.3 seconds of the sit coroutine; while set, a tap on another sofa is ignored.
    /// </summary>
    private bool isSitting = false;
    private Vector3 sitePos = new Vector3(-0.298f, 0.033f, -4.417f);
    public GameObject _camera;
    /// <summary>
    /// At most one zoom flag is set by each tap, and CheckCameraMove clears both on arrival.
    /// </summary>
    private bool is_zoomout = false;
    private bool is_zoomin = false;
    private Vector3 _cam_pos = Vector3.zero;
    /// <summary>
    /// Clears the shared moving and sofa flags before any Start or Update runs.
    /// </summary>
    private void Awake()
    {
        DAL.DALPetInfo.SetSitSoFa(false);
        DAL.DALPetInfo.SetMoving(false);
    }
    // Use this for initialization
    private void Start()
    {
        nav = GetComponent<NavMeshAgent>();
        _anictl = FindObjectOfType<GLAniController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Returning here also skips movement checks and camera interpolation for that frame.
        if (Commondata.IsMouseOveUGUI)
        {//如果鼠标移动到UI上了 不执行下面的指令
            return;
        }
        // Only the first touch is read; stationary and cancelled phases do nothing.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    TouchBegin(touch.position);
                    break;

                case TouchPhase.Moved:
                    TouchMove(touch.position);
                    break;

                case TouchPhase.Ended:
                    TouchEnd(touch.position);
                    break;
            }
        }
        if (is_move)
        {
            CheckMove();
        }
        if (_camera != null)
        {
            if (is_zoomin || is_zoomout)
            {
                CheckCameraMove();
            }
        }
    }

    /// <summary>
    /// Check camera move.镜头伸缩
    /// </summary>
    private void CheckCameraMove()
    {
        // Zooming out aims at the world origin. Zooming in picks a target by sofa index, e.g.
        // index 2 gives (-1.1, 0, -4.0). When seated without a sofa move, the previous target is
        // kept.
        if (is_zoomout)
        {
            _cam_pos.Set(0f, 0f, 0f);
        }
        if (is_zoomin)
        {
            if (is_movesofa)
            {
                if (sofaPointTag == 0)
                {
                    _cam_pos.Set(-0.35f, 0.0f, -4.5f);

                }
                else if (sofaPointTag == 2)
                {
                    _cam_pos.Set(-1.1f, 0.0f, -4.0f);
                }
                else if (sofaPointTag == 3)
                {
                    _cam_pos.Set(0.55f, 0.0f, -4.3f);
                }
                else
                {
                    _cam_pos.Set(0f, 0.0f, -4.5f);
                }
            }
            else if (!DAL.DALPetInfo.IsSitSoFa())
            {
                _cam_pos.Set(0f, 0.0f, -4.5f);
            }
        }
        // Each frame covers deltaTime × 0.5 of the remaining distance, about 0.8% at 60 fps, so
        // the approach slows as it nears; within 0.05 both flags clear and the camera stops.
        _camera.transform.position = Vector3.Lerp(_camera.transform.position, _cam_pos, Time.deltaTime * 0.5f);
        if (Vector3.Distance(_camera.transform.position, _cam_pos) <= 0.05f)
        {
            is_zoomout = false;
            is_zoomin = false;
        }

    }

    /// <summary>
    /// Touch the begin.手触摸开始坐标
    /// </summary>
    /// <param name="pos">Position.</param>
    private void TouchBegin(Vector3 pos)
    {
        _begin_point = pos;
    }

    private void TouchMove(Vector3 point)
    {
    }
    /// <summary>
    /// Touch the end,手触摸结束.
    /// </summary>
    /// <param name="point">Point.</param>
    private void TouchEnd(Vector3 point)
    {
        // Ignored when the mouse position hits the UI camera or the pet cannot be touched;
        // IS_CanTouch may also open a prompt panel.
        if (IsMouseOverUI || !IS_CanTouch())
        {
            //如果鼠标点击到UI，不执行下面的代码
            return;
        }
        // Screen-pixel distance separates the two gestures: 30 px is a swipe, 20 px a tap.
        float dis = Vector3.Distance(_begin_point, point);
        if (dis >= 25f)
        {//滑动时
            // Swipes do nothing while the character walks or sits on a sofa.
            if (DAL.DALPetInfo.IsMoving())
            {
                return;
            }
            if (DAL.DALPetInfo.IsSitSoFa())
            {
                return;
            }
            if (_anictl != null)
            {
                // The larger axis decides the direction: a swipe of (+80, -20) is horizontal and
                // rightward, so it plays Touchleft.
                if (Mathf.Abs(point.x - _begin_point.x) > Mathf.Abs(point.y - _begin_point.y))
                {
                    if (point.x > _begin_point.x)
                    {
                        _anictl.MStartInteractiveAnimation(Touchleft, SoundsTouchleft, false);
                    }
                    else
                    {
                        _anictl.MStartInteractiveAnimation(TouchRight, SoundsTouchRight, false);
                    }
                }
                else
                {
                    if (point.y > _begin_point.y)
                    {
                        _anictl.MStartInteractiveAnimation(TouchBack, SoundsTouchBack, false);
                    }
                    else
                    {
                        // Repeated downward swipes alternate: if the TouchFront clip is playing,
                        // the TouchFront1 clip plays instead.
                        if (_anictl.m_currentAniClip==TouchFront[0])
                        {
                            _anictl.MStartInteractiveAnimation(TouchFront1, SoundsTouchFront1, false);
                        }
                        else
                        {
                            _anictl.MStartInteractiveAnimation(TouchFront, SoundsTouchFront, false);
                        }
                    }
                }
            }
        }
        else
        {//点击时
            // The first collider hit from the main camera decides the action, by object name.
            Ray ray = Camera.main.ScreenPointToRay(point);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                GameObject obj = (GameObject)hit.collider.gameObject;

                if (obj.name == ("AudioHotSpot_livingground")
                    || obj.name == ("AudioHotSpot_ground"))
                {//点击的是地面时
                    if (is_movesofa)
                    {
                        is_movesofa = false;
                    }
                    // A ground tap cancels any sofa plan and re-enables the agent, which sitting
                    // disabled.
                    DAL.DALPetInfo.SetSitSoFa(false);
                    nav.enabled = true;
                    is_zoomout = true;
                    is_zoomin = false;
                    GoToMove(hit.point);
                }
                else if (obj.name.Contains("AudioHotSpot_sofa"))
                {//点击的是沙发时
                    GameObject target = null;
                    // The previous index is kept so it can be restored when a seated tap is
                    // rejected; an unmatched sofa name leaves the index unchanged.
                    int isTag = sofaPointTag;
                    if (obj.name == "AudioHotSpot_sofa1")
                    {//点击的是第一个沙发
                        sofaPointTag = 0;
                    }
                    else if (obj.name == "AudioHotSpot_sofa2")
                    {//点击的是第二个沙发
                        sofaPointTag = 0;
                    }
                    else if (obj.name == "AudioHotSpot_sofa3")
                    {//点击的是第三个沙发
                        sofaPointTag = 2;
                    }
                    else if (obj.name == "AudioHotSpot_sofa4")
                    {//点击的是第四个沙发
                        sofaPointTag = 3;
                    }
                    target = _safa_points[sofaPointTag];
                    if (!DAL.DALPetInfo.IsSitSoFa())
                    {
                        is_movesofa = true;
                        is_zoomout = false;
                        is_zoomin = true;
                        GoToMove(target.transform.position);
                    }
                    else
                    {
                        // While seated, moving to another sofa is allowed only after the sit
                        // coroutine finishes and only if the index changed.
                        if (!isSitting && isTag != sofaPointTag)
                        {
                            is_movesofa = true;
                            is_zoomout = false;
                            is_zoomin = true;
                            DAL.DALPetInfo.SetSitSoFa(false);
                            GoToMove(target.transform.position);
                        }
                        else
                        {
                            sofaPointTag = isTag;
                        }
                    }
                }
            }
        }
    }
    public static bool IsMouseOverUI
    {
        get
        {
            Vector3 pos = Input.mousePosition;
            // True whenever UICamera.Raycast hits anything at the mouse position.
            GameObject selected = UICamera.Raycast(pos) ? UICamera.lastHit.collider.gameObject : null;
            if (selected != null)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// 是否可以触摸，睡眠、饥饿、无聊时不能触摸
    /// </summary>
    /// <returns><c>true</c>, if can touch was ised, <c>false</c> otherwise.</returns>
    private bool IS_CanTouch()
    {
        // Sleeping blocks touch. Wanting to eat or sleep also blocks it and shows the matching
        // prompt. Any other status, or no status controller, allows it.
        bool FLAG = true;
        if (DAL.DALPetInfo.IsSleeping())
        {
            return false;
        }
        StatusController sc = StatusController.GetSingleton();
        if (sc != null)
        {
            switch (sc._CurrentStatus)
            {
                case StatusController.EnumStatus.WANTEAT:
                    if (TipBombBoxScirpt.instace != null)
                    {
                        TipBombBoxScirpt.instace.PanelShowEat(true);
                    }
                    return false;
                case StatusController.EnumStatus.WANTSLEEP:
                    if (TipBombBoxScirpt.instace != null)
                    {
                        TipBombBoxScirpt.instace.PanelShowSleep(true);
                    }
                    return false;
            }
        }
        return FLAG;
    }
    private void GoToMove(Vector3 position)
    {
        end_position = position;
        _target_pos = position;
        // The facing rotation is found by looking at the point, reading the rotation and restoring
        // the old one, so iTween can turn the character over 0.8 s instead of snapping.
        start_r = transform.rotation;
        transform.LookAt(end_position);
        end_r = transform.rotation;
        transform.rotation = start_r;
        iTween.RotateTo(transform.gameObject, end_r.eulerAngles, 0.8f);
        // The agent is enabled again before the destination is set, and Resume restarts an agent
        // halted by Stop.
        nav.enabled = true;
        if (nav != null)
        { 
            nav.Resume();
        }
        nav.SetDestination(position);
        is_move = true;
        DAL.DALPetInfo.SetMoving(is_move);
        _anictl.MMoveIdle();
    }

    private void CheckMove()
    {//停止移动
        // Arrival means within 0.1 world units of the target in both branches.
        float toPoint = 0.1f;

        if (is_movesofa)
        {//如果是走到沙发处的时候
            toPoint = 0.1F;
        }
        else
        {
            toPoint = 0.1f;
        }
        if (Vector3.Distance(_target_pos, transform.position) < toPoint)
        {
            is_move = false;
            DAL.DALPetInfo.SetMoving(is_move);
            if (is_movesofa)
            {
                StopMoveAndToSitState();
            }
            else
            {
                StopMoveAndAnimation();
            }
        }
    }
    private void StopMoveAndAnimation()
    {
        if (nav != null)
        {
            nav.Stop();
        }
        // Turns back to zero rotation over 1.2 s and plays the idle animation.
        iTween.RotateTo(transform.gameObject, Vector3.zero, 1.2f);
        _anictl.MStartIdleAnimation();
    }
        /// <summary>
        ///  停止移动时的状态
        /// </summary>
    private void StopMoveAndToSitState()
    {
        if (nav != null)
        {
            nav.Stop();
        }
        // With the agent disabled, the coroutine can place the transform directly; a later ground
        // tap re-enables it.
        nav.enabled = false;
        StartCoroutine(WaitResetGirlPosition());
    }
    /// <summary>
    /// 瞬移宠物和动画
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitResetGirlPosition()
    {//这里是宠物坐下沙发时，瞬间调整位置
        // The sequence snaps onto the sofa point, turns for 0.8 s, sits, waits 1 s, plays sofa
        // idle and clears isSitting 0.5 s later. Each sit step re-checks is_movesofa, so a ground
        // tap in between cancels sitting.
        isSitting = true;
        transform.position = _safa_points[sofaPointTag].transform.position;
        iTween.RotateTo(transform.gameObject, _safa_points[sofaPointTag].transform.eulerAngles, 0.8f);
        yield return new WaitForSeconds(0.8f);
        if (is_movesofa)
        {
            DAL.DALPetInfo.SetSitSoFa(true);
            _anictl.MSitDownSofa();
        }
        yield return new WaitForSeconds(1f);
        if (is_movesofa)
        {
            _anictl.MSitSofaIdle();
        }
        is_movesofa = false;
        yield return new WaitForSeconds(0.5f);
        isSitting = false;
    }
}
