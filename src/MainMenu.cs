/*
 * Runs the menu panels and ads of a guitar minigame scene. Start shows the play panel, loads an
 * interstitial if none is ready, subscribes to its close event and creates a bottom banner. Escape
 * and the exit button either end the game, once the finish panel shows, or pause the song behind a
 * confirm panel. Ending shows a ready interstitial, and its close, or its absence, leads to
 * ExitLittleGame. SongPlayer and GuitarGameplay are fetched from this same GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {


    public GameObject play_panel;
    public GameObject finished_panel;
    public GameObject isexit_panel;

    private GoogleMobileAdBanner bannerView;



	void Start () {
        if (play_panel != null)
        {
            play_panel.SetActive(true);
        }
        InitInterstital();
        InitBanner();
	}

    void Update()
    {
        if (Input.GetKeyDown("escape"))
        {
            // 结束游戏
            ButtonIsExitGame();
        }
    }

    private void OnDestroyBanner()
    {
        if (bannerView != null)
        {
            GoogleMobileAd.DestroyBanner(bannerView.id);
            bannerView = null;
        }
    }

    void InitInterstital()
    {
        if (!GoogleMobileAd.IsInterstitialReady)
        {
            GoogleMobileAd.LoadInterstitialAd();
        }
        // Removed again in OnDestroy, so the handler does not outlive this object.
        GoogleMobileAd.OnInterstitialClosed += OnInterstisialsClosed;
    }

    void OnInterstisialsClosed()
    {
        ExitLittleGame();
    }

    void OnDestroy()
    {
        GoogleMobileAd.OnInterstitialClosed -= OnInterstisialsClosed;
    }

    void InitBanner()
    {
        bannerView = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
    }

    public void ButtonIsExitGame()
    {
        if (finished_panel.activeSelf)
        {
            EndLittleGame();
        }
        else
        {
            isexit_panel.SetActive(true);
            this.GetComponent<SongPlayer>().Pause(); 
        }
    }

    public void ButtonYes()
    {
        isexit_panel.SetActive(false);
        this.GetComponent<GuitarGameplay>().OnSongFinished();
    }

    public void ButtonNo()
    {
        isexit_panel.SetActive(false);
        this.GetComponent<SongPlayer>().Play();
    }

    public void ShowFinishMenu()
    {
        if (finished_panel != null)
        {
            finished_panel.SetActive(true);
        }
    }

    public void EndLittleGame()
    {
        // Without a ready ad the exit happens at once; otherwise it waits for
        // OnInterstisialsClosed.
        if (GoogleMobileAd.IsInterstitialReady)
        {
            GoogleMobileAd.ShowInterstitialAd();
        }
        else
        {
            ExitLittleGame();
        }
    }

    void ExitLittleGame()
    {
        AddHappyValue();
        OnDestroyBanner();
        SceneManager.LoadScene("LittleGameSelector");
    }

    void AddHappyValue()
    {
        // Credits the seconds since Game_Start_Time and resets it, so a later exit counts only the
        // new span: start at 10s and exit at 70s adds 60/5 = 12.
        float addHappyValue = Time.time - LittleGameData.Game_Start_Time;
        LittleGameData.Game_Start_Time = Time.time;
        DAL.DALPetStatus.GetStatusObj_Happy().AddValue(addHappyValue / 5);
    }

    public void RestartGame()
    {
        OnDestroyBanner();
        SceneManager.LoadScene("GameMusic");
    }

    public void PlayStartGame()
    {
        SongData[] songlist = this.GetComponent<GuitarGameplay>().GetPlaylist();
        // An empty playlist starts nothing but still hides the play panel.
        for (int i = 0; i < songlist.Length; i++)
        {
            this.GetComponent<GuitarGameplay>().StartPlaying(i);
        }
        if (play_panel != null)
        {
            play_panel.SetActive(false);
        }
    }
}
