/*
 * Button handler that centers the scroll view on _target through the first UICenterOnChild in the
 * scene.
 */
using UnityEngine;
using DAL;

public class PickFood_PageSlider : MonoBehaviour
{
    public Transform _target;
    public float scrollDelta = 1;
    public Vector3 relative = new Vector3(720,0,0);


    public void Click()
    {
        FindObjectOfType<UICenterOnChild>().CenterOn(_target);
    }
}
