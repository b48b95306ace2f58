/*
 * Forces the screen to a target orientation (landscape-left by default) while this object exists,
 * restoring the orientation saved in Awake on destroy.
 */
using UnityEngine;

public class PhoneOrientChanger : MonoBehaviour {

    public ScreenOrientation _OrientationTarget = ScreenOrientation.LandscapeLeft;
    public ScreenOrientation _OrientationSaved;
    private void Awake()
    {
        _OrientationSaved = Screen.orientation;
        Screen.orientation = _OrientationTarget;
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnDestroy()
    {
        Screen.orientation = _OrientationSaved;
    }
}
