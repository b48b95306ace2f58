/*
 * Click handlers that flip a passed GameObject's own active flag, or switch it on only if it is
 * off.
 */
using UnityEngine;

public class UIController : MonoBehaviour
{
    public void SetEnableOrDisable(GameObject UIObject)
    {
        UIObject.SetActive(!UIObject.activeSelf);
    }

    public void SetEnable(GameObject UIObject)
    {
        if (!UIObject.activeSelf)
        {
            UIObject.SetActive(true);
        }
    }

    // Use this for initialization
    void Start()
    {
    }
}
