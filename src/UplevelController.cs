/*
 * Every 60th frame, mirrors the pet's level and EXP into public fields. When another level exists
 * and DALPetExp reports a level-up, it applies the level-up, sets the static NewLevelUp flag and
 * loads the level-up scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DAL;

public class UplevelController : MonoBehaviour
{
    public int currentLevel;
    public float exp;

    public float expForUpLevel;
    public bool IsTopLevel; //is max level to 'lock' exp

    void Start()
    {
        DALPetExp.Load();
        RefreshData();
        NewLevelUp = false;
    }

    void RefreshData()
    {
        currentLevel = DALPetExp.GetCurrentLevel();
        IsTopLevel = !DALPetExp.HasNextLevel();
        expForUpLevel = DALPetExp.GetEXPForUplevel();
        exp = DALPetExp.GetEXPofLevel();
    }

    void Update()
    {
        // This passes only when frameCount is a multiple of 60, for example frames 60, 120 and
        // 180.
        if (Time.frameCount % 60 != 0)
            return;

        RefreshData();

        if (DALPetExp.HasNextLevel() && DALPetExp.IsLevelUp())
        {
            var e = DALPetExp.UpLevel();
            if (e == null)
                print("no event for uplevel " + DALPetExp.GetCurrentLevel());
			NewLevelUp = true ;
			//等級升級畫面
			SceneChangerBehaviourScript.GotoScene(LevelUpSceneName,true);
        }
    }
    /// <summary>
    /// Being static, the flag stays set across the scene change until any instance's Start clears
    /// it.
    /// </summary>
    public static bool NewLevelUp = false ;
	private string LevelUpSceneName = "LevelUp_Scene" ;
}
