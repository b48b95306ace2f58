using UnityEngine;
using DAL;

/// <summary>
/// Mirrors the experience slider value onto an overlay sprite fill every frame.
/// </summary>
public class ExperienceProgressShow : MonoBehaviour
{
    #region Text

    public UISlider ExpSlider;

    public UISprite ExpOverlay;
    #endregion

    #region StaticEngineThread

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Both values are in the 0..1 range.
        ExpOverlay.fillAmount = ExpSlider.value;
    }
    #endregion
}
