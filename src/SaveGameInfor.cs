/*
 * Records the active scene's name in DALPetInfo once, when this object starts.
 */
using UnityEngine;
using DAL;
using UnityEngine.SceneManagement;

public class SaveGameInfor : MonoBehaviour
{
    #region StaticEngineThread

    // Use this for initialization

    void Start()
    {
        DALPetInfo.SetCurrentSence(SceneManager.GetActiveScene().name);
    } 
    #endregion
}
