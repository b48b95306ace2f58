using UnityEngine;

public class CloakSceneBack : MonoBehaviour {
    
    /// <summary>
    /// Goes back to the scene the cloak room was entered from.
    /// </summary>
    public void BackToMainGame()
    {
        SceneChangerBehaviourScript.Back();
    }
}
