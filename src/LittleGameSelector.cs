/*
 * Keeps one selector alive across scene loads. It loads mini-game scenes, times each run and
 * returns to the selector scene, adding play time and coins to static fields. Leaving pays these
 * into the pet's happiness and coin totals.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LittleGameSelector : MonoBehaviour {
    static float s_startTime = 0;
    static float s_totalGameTime = 0;

    private static LittleGameSelector singleton;
    static string s_littleGameSelectorName;
    public int CurrentGameIndex;

    public string[] GameNames = new string[] { };
    public string[] SceneNames = new string[] { };

    public float _size = 200;

    // Use this for initialization

    void Start () {
        // A second copy removes only this component, not its GameObject.
        if (singleton != null && singleton != this)
        {
            Destroy(this);
            return;
        }
        else
        {
            singleton = this;
            // The scene active when the first copy starts is where EndLittleGame returns.
            s_littleGameSelectorName = SceneManager.GetActiveScene().name;
        }

        s_totalGameTime = 0;
        s_startTime = 0;

        s_coinsCount = 0;
       

        DontDestroyOnLoad(gameObject);
    }
	
	// Update is called once per frame
	void Update () {
       
    }

    public void StartLittleGame (int gameIndex) {

        CurrentGameIndex = gameIndex;

        s_startTime = Time.time;

        SceneManager.LoadScene(SceneNames[gameIndex]);

    }

    static int s_coinsCount = 0;

    public void EndLittleGame()
    {
        float playingTime = Time.time - s_startTime;
        // One coin per full minute, capped at 50 in total: 150 seconds adds 2.
        s_coinsCount += (int)(playingTime / 60);

        if (s_coinsCount >= 50)
        {
            s_coinsCount = 50;
        }

        s_totalGameTime += playingTime;

        SceneManager.LoadScene(s_littleGameSelectorName);
    }

    void OnGUI()
    {



    }

    public void BackToMainGame ()
    {
        singleton = null;

        Destroy(gameObject);

        SceneChangerBehaviourScript.Back();

        // Happiness grows by a fifth of the total seconds played, so 300 seconds adds 60.
        DAL.DALPetStatus.GetStatusObj_Happy().AddValue(s_totalGameTime / 5);

        DAL.DALPetExp.AddCoin(s_coinsCount);
    }
}
