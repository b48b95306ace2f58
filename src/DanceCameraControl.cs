/*
 * Moves the main camera in step with the dance states. The pose read in Awake is put back whenever
 * free switching is turned off. The camera's Animator runs from the ready state until dancing
 * starts. The CameraSwitcher component is enabled on entering Dance or when ChangeCameraDanceState
 * passes true. DanceControl calls SetGirlDanceCamera on every state change and forwards the
 * player's camera toggle to ChangeCameraDanceState.
 */
using UnityEngine;
using System.Collections;

public class DanceCameraControl : MonoBehaviour 
{
    public GameObject _maincamera;
    public GameObject _dancegirl;

    /// <summary>
    /// Read in Awake, before any Start runs, so they hold the camera's starting pose in the scene.
    /// </summary>
    Vector3 _camera_begin_position = Vector3.zero;
    Vector3 _camera_begin_angles = Vector3.zero;

    void Awake()
    {
        _camera_begin_position = _maincamera.transform.localPosition;
        _camera_begin_angles = _maincamera.transform.localEulerAngles;
    }

	void Start () 
    {
	
	}

    public void SetGirlDanceCamera(DanceControl.DanceState state)
    {
        // States with no case here, such as DanceShowTime, fall to default and leave the camera
        // unchanged.
        switch (state)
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

    void PlayBegin()
    {
        SetCameraSwitchEnabled(false);
    }

    void PlayReady()
    {
        _maincamera.GetComponent<Animator>().enabled = true;
        SetCameraSwitchEnabled(false);
        // The trigger waits 1.5 seconds, the same delay DanceGirl uses before its own ready
        // trigger.
        StartCoroutine(WaitReady());
    }

    IEnumerator WaitReady()
    {
        yield return new WaitForSeconds(1.5f);
        _maincamera.GetComponent<Animator>().SetTrigger("CameraReady");
    }

    void PlayDance()
    {
        // With the Animator switched off it no longer drives the camera, and CameraSwitcher takes
        // over.
        _maincamera.GetComponent<Animator>().enabled = false;
        SetCameraSwitchEnabled(true);
    }

    void SetCameraSwitchEnabled(bool var)
    {
        // On disabling, the camera is first returned to the pose read in Awake, so turning
        // switching off always gives the starting view.
        if (!var)
        {
            _maincamera.transform.GetComponent<CameraSwitcher>().transform.position = _camera_begin_position;
            _maincamera.transform.GetComponent<CameraSwitcher>().transform.eulerAngles = _camera_begin_angles;
        }else{
            
        }
        _maincamera.transform.GetComponent<CameraSwitcher>().enabled = var;
    }

    void PlayEndReady()
    {
        SetCameraSwitchEnabled(false);
    }

    void PlayEnd()
    {
        SetCameraSwitchEnabled(false);
    }

    public void ChangeCameraDanceState(bool var)
    {
        SetCameraSwitchEnabled(var);
    }
}
