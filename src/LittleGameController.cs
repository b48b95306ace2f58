/*
 * Runs the mini-game hub. A chosen mini-game scene starts after a sleep check and a three-second
 * delay. Returning to the main game shows an interstitial first when one is loaded, and its close
 * event, subscribed in Start and removed in OnDestroy, performs the exit. A rewarded video raises
 * sleep and retries the last chosen game, and two methods open store pages for fixed packages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DAL;

public class LittleGameController : MonoBehaviour
{

    string package_name1 = "game.funny.match.candy";
    string package_name2 = "talking.mypretty.girl";
    public string[] SceneNames = new string[] { };
    /// <summary>
    /// Index into SceneNames, kept so the rewarded-video callback can retry the same game.
    /// </summary>
    public int CurrentGameIndex;

    public GameObject _loadbg;
    public GameObject _lablenostrenth;

    void Start()
    {
        // Reset again in WaitLoadToLittleGame just before a mini-game scene loads.
        LittleGameData.Game_Start_Time = Time.time;

        // Restores normal time speed in case another scene changed it.
        Time.timeScale = 1;

        //谷歌 插屏 广告 。
        GoogleMobileAd.OnInterstitialClosed += OnInterstisialsClosed;
        // Range(0, 3) on ints yields 0, 1 or 2, so about one visit in three loads the interstitial.
        if (UnityEngine.Random.Range (0, 3) == 0)
        {
            InitInterstital();
        }

    }

    void InitInterstital ()
    {
    
        // Skips the request when an ad is already loaded.
        if (!GoogleMobileAd.IsInterstitialReady)
        {
            GoogleMobileAd.LoadInterstitialAd();
        }
    }

    void OnDestroy ()
    {
        GoogleMobileAd.OnInterstitialClosed -= OnInterstisialsClosed;
    }

    void OnInterstisialsClosed ()
    {
        // 谷歌 插屏 广告 。
        ExitLittleGame ();
    }

    void OnAdClosed(object sender, System.EventArgs args)
    {
        ExitLittleGame ();
    }

    public void StartLittleGame (int gameIndex)

    {

        CurrentGameIndex = gameIndex;

        // At or below the alert value the game does not start, and the no-strength label shows
        // instead of loading: with alert 20, a value of 20 blocks and 21 proceeds.
        if(DAL.DALPetStatus.GetStatusObj_Sleep().GetValue() <= DAL.DALPetStatus.GetStatusObj_Sleep().AlertValue)
        {
            if(_lablenostrenth)
            {
                _lablenostrenth.SetActive(true);
            }
            if (_loadbg != null)
            {
                _loadbg.SetActive(false);
            }
        }
        else
        {
            if(_lablenostrenth)
            {
                _lablenostrenth.SetActive(false);
            }
            if (_loadbg != null)
            {
                _loadbg.SetActive(true);
            }

            // Loading waits in a coroutine so the loading background stays visible for the delay.
            StartCoroutine (WaitLoadToLittleGame ());
        }
    }

    IEnumerator WaitLoadToLittleGame() {

        yield return new WaitForSeconds (3.0f);

        LittleGameData.Game_Start_Time = Time.time;
        // SceneNames needs an entry for every index the buttons pass, or this throws
        // IndexOutOfRangeException.
        SceneManager.LoadScene(SceneNames[CurrentGameIndex]);
    }

    public void BackToMainGame ()
    {
        // With a ready ad, leaving is handed to the close callback subscribed in Start.
        if (GoogleMobileAd.IsInterstitialReady)
        {
            GoogleMobileAd.ShowInterstitialAd();
        }
        else
        {
            ExitLittleGame ();
        }

    }

    void ExitLittleGame ()
    {
        SceneChangerBehaviourScript.Back();
    }
    public void WatchVedio()
    {
        ShowVideo();
    }

    /// <summary>
    /// 展示视频广告
    /// </summary>
    public void ShowVideo()
    {
        // With no rewarded video ready nothing happens, and the no-strength label stays up.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = FinshWatchVedio};
            Advertisement.Show("rewardedVideo", options);
        }
    }
    /// <summary>
    /// 完成视频广告播放后的回调
    /// </summary>
    /// <param name="result">广告播放结果</param>
    public void FinshWatchVedio(ShowResult result)
    {
        // Every result, even skipped or failed, adds 100 to sleep and calls StartLittleGame with
        // the stored index, which runs the sleep check again.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                DALPetStatus.GetStatusObj_Sleep().AddValue(100);
                StartLittleGame(CurrentGameIndex);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                DALPetStatus.GetStatusObj_Sleep().AddValue(100);
                StartLittleGame(CurrentGameIndex);
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                DALPetStatus.GetStatusObj_Sleep().AddValue(100);
                StartLittleGame(CurrentGameIndex);
                break;
        }

    }
    /// <summary>
    /// Hides only the label; the loading background stays inactive as StartLittleGame left it.
    /// </summary>
    public void CloseWatchVedio()
    {
        if(_lablenostrenth)
        {
            _lablenostrenth.SetActive(false);
        }
    }
    public void OpenUrlCandyMatch()
    {
        OpenGooglePlay(package_name1);
    }
    public void OpenUrlOldGirl()
    {
        OpenGooglePlay(package_name2);
    }
    /// <summary>
    /// Builds the same intent as ListItem.openMarket, but any exception from the Java bridge is
    /// caught and only printed.
    /// </summary>
    void OpenGooglePlay( string packagename)
    {
        try
        {
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "market://details?id="+ packagename);
            AndroidJavaClass intentObject = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", intentObject.GetStatic<string>("ACTION_VIEW"), uriObject);
           
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                    
            currentActivity.Call("startActivity",intent);
           

        }
        catch (Exception)
        {
            print("==========Error============");
        }
    }
}
