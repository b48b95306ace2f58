using UnityEngine;
using DAL;

/// <summary>
/// Placeholder component with no behaviour.
/// </summary>
public class UnlockLevel : MonoBehaviour
{
    #region StaticEngineThread

    // Use this for initialization
    void Start()
    {
    }
    #endregion
}
