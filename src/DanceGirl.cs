/*
 * Drives the dancer's Animator from the dance state. Each state fires a trigger and records the
 * clip name as the current animation. While dancing, Update restarts that clip by name whenever
 * layer 0 has played to its end, so the dance loops. After a miss, the restart begins at the time
 * PlayMiss saved. DanceControl is found in Awake and checked every frame for its state.
 */
using UnityEngine;
using System.Collections;

public class DanceGirl : MonoBehaviour
{

    public Animator _dancegirl;
    /// <summary>
    /// Found by type in Awake; Update reads its state every frame, so the scene must contain a
    /// DanceControl.
    /// </summary>
    DanceControl _dancetontrol;

    /// <summary>
    /// Point in the clip saved at the last miss; the next PlayCurrentAni resumes from there once
    /// instead of the start.
    /// </summary>
    float _current_normaltime=0;
    void Awake()
    {
        _dancetontrol = GameObject.FindObjectOfType<DanceControl>();
    }
    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
        if (_dancetontrol.GetCurrentState() == DanceControl.DanceState.Dance)
        {
            if (IsAnimationPlaying())
            {
                PlayCurrentAni();
            }
        }
    }

    /// <summary>
    /// True once normalizedTime reaches 1, meaning layer 0 has played its current state through at
    /// least once; it signals a finished clip, not a running one.
    /// </summary>
    public bool IsAnimationPlaying()
    {
        if (_dancegirl != null)
        {
            return _dancegirl.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
        }
        return false;
    }

    public void SetGirlDanceAnimation(DanceControl.DanceState _currentstate)
    {
        switch (_currentstate)
        {
            case DanceControl.DanceState.DanceBegin:
                PlayBegin();
                break;
            case DanceControl.DanceState.DanceReady:
                PlayReady();
                break;
            case DanceControl.DanceState.Dance:
                PlayDance();
                break;
            case DanceControl.DanceState.DanceEndReady:
                PlayEndReady();
                break;
            case DanceControl.DanceState.DanceEnd:
                PlayEnd();
                break;
            default:
                break;
        }
    }
    string _current_ani_name = "DanceBegin";
    void PlayCurrentAni()
    {
        _dancegirl.Play(_current_ani_name, 0, _current_normaltime);
        _current_normaltime = 0;

    }
    void PlayBegin()
    {
        _current_ani_name = "DanceBegin";
        _dancegirl.SetTrigger(_current_ani_name);
    }

    void PlayReady()
    {
        _current_ani_name = "DanceReady";
        // The name is stored at once, but the trigger fires 1.5 seconds later, the same delay
        // DanceCameraControl uses.
        StartCoroutine(WaitReady());
    }

    IEnumerator WaitReady()
    {
        yield return new WaitForSeconds(1.5f);
        _dancegirl.SetTrigger(_current_ani_name);
    }
    void PlayDance()
    {
        _current_ani_name = "Dance1";
        _dancegirl.SetTrigger(_current_ani_name);
    }

    void PlayEndReady()
    {
        // The trigger names don't follow the state names here: DanceEndReady fires "Win", and
        // DanceEnd fires the trigger named "DanceEndReady".
        _current_ani_name = "Win";
        _dancegirl.SetTrigger(_current_ani_name);
    }

    void PlayEnd()
    {
        _current_ani_name = "DanceEndReady";
        _dancegirl.SetTrigger(_current_ani_name);
    }

    public void PlayMiss()
    {
        AnimatorStateInfo info = _dancegirl.GetCurrentAnimatorStateInfo(0);
        // The time is saved before the Miss trigger fires, so it records the point in the dance
        // clip itself.
        _current_normaltime  = info.normalizedTime;
        _dancegirl.SetTrigger("Miss");
    }
}
