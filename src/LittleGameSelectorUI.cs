/*
 * Button handlers that pass a fixed mini-game index to the scene's LittleGameController. The
 * controller is found once in Start, so it must exist by then or every handler throws a
 * NullReferenceException.
 */
using UnityEngine;
using UnityEngine.UI;

public class LittleGameSelectorUI : MonoBehaviour {

    public LittleGameController litteGameCtl;


    // Use this for initialization
    void Start () {

        litteGameCtl = GameObject.FindObjectOfType<LittleGameController>();

    }
	
	// Update is called once per frame
	void Update () {

    }

 
	/// <summary>
	/// Each index must match a position in the controller's SceneNames.
	/// </summary>
	public void StartLittleGame_0 () {
        litteGameCtl.StartLittleGame(0);

    }

    public void StartLittleGame_1()
    {
        litteGameCtl.StartLittleGame(1);

    }
    public void StartLittleGame_2()
    {
        litteGameCtl.StartLittleGame(2);
    }

    public void StartLittleGame_3()
    {
        // Resets the draw-line game's static progress so index 3 starts a fresh run at level id 1.
        GameDrawLineData.Current_Big_Level = 0;
        GameDrawLineData.Current_Big_Level_Count = 0;
        GameDrawLineData.Wantlevel_id = 1;
        GameDrawLineData.Current_Cup = 0;
        GameDrawLineData.Current_Coin = 0;
        litteGameCtl.StartLittleGame(3);
    }
    public void StartLittleGame_4()
    {
        litteGameCtl.StartLittleGame(4);
    }
    public void StartLittleGame_5()
    {
        litteGameCtl.StartLittleGame(5);
    }

    public void StartLittleGame_6()
    {
        litteGameCtl.StartLittleGame(6);
    }
    public void StartLittleGame_7()
    {
        litteGameCtl.StartLittleGame(7);
    }
    public void StartLittleGame_8()
    {
        litteGameCtl.StartLittleGame(8);
    }

    /// <summary>
    /// Hands the exit to the controller, which may first show a loaded interstitial.
    /// </summary>
    public void BackToMainGame ()
    {
        litteGameCtl.BackToMainGame();
    }
}
