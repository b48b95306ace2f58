using UnityEngine;

public class CloakSceneBack : MonoBehaviour {
    
    /// <summary>
    /// Empty, so this does nothing when called.
    /// </summary>
    public void BackToMainGame()
    {
    }
}
