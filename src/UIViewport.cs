using UnityEngine;

/// <summary>
/// Attaching this script to a camera keeps camera's viewport rectangle in sync with two transforms set as its top-left and bottom-right corners.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;
	
	private Camera mCam;
	
    void Start ()
    {
		mCam = GetComponent<Camera>();
		if(sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}
	
    void LateUpdate ()
    {
        if (topLeft != null && bottomRight != null)
        {
			// The top-left transform's active state alone turns the camera on or off.
			if(topLeft.gameObject.activeInHierarchy)
			{
				Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
				// Screen y grows upward, so br.y is the bottom edge. Example: on a 1000x800
				// screen, tl (100,700) and br (500,300) give x 0.1, y 0.375, width 0.4, height
				// 0.5.
				Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
				// The orthographic size scales with the viewport's height share, so world units
				// per pixel stay the same as at full size.
				float orthoSize = fullSize * rect.height;
				if (rect != mCam.rect) {mCam.rect = rect;}
				if (mCam.orthographicSize != orthoSize) {mCam.orthographicSize = orthoSize;}
				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
        }
    }
}
