/*
 * Handles scene changes triggered from clickable objects and buttons, with a short back-stack and
 * interstitial ads on some buttons. Each public click handler ignores the click when
 * Commondata.IsMouseOveUGUI is set, may run one of the two ad counters, and then calls Click,
 * which picks back navigation, a hotspot lookup, a recorded jump or a plain jump from the
 * component's flags. Hotspot names map to scene names through a dictionary read once from a JSON
 * resource by Init. GotoScene records history and Back pops it, both in static state shared by
 * every instance.
 */
using I2.Loc;
using UnityEngine;
using System;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using LitJson;

public class SceneChangerBehaviourScript : MonoBehaviour {
    public string _HotSpotName = "hs_init";
    public string _SceneName = "scene_init";
    public bool _IsBack = false;
    public bool _IsHotSpot = true;
    public bool _IsLogHistroy = true;
    public bool _NotChangeSameScene = true;

    /// <summary>
    /// History holds at most this many names; GotoScene drops the oldest when it is full.
    /// </summary>
    static int s_max_scene_length = 5;
    static List<string> s_sceneHistoryList = new List<string>();
    /// <summary>
    /// Placeholder entries: ReInit replaces the whole dictionary with the JSON file's contents, and
    /// every lookup calls Init first.
    /// </summary>
    static Dictionary<string, string> s_hotspotSceneDict = new Dictionary<string, string> { { "hot1", "scene1" }, { "hot2", "scene2" } };
    static bool s_inited = false;

    public void ClickMethod() {
        if (Commondata.IsMouseOveUGUI) {
            return;
        }
        if (Debug.isDebugBuild) {
            print("SceneChanger ClickMethod ...");
        }

        Click();
    }

    private void ShowAds() {
        // Tries an ad only from the third counted call on, choosing at random which network to try
        // first and falling back to the other. The counter resets only when an ad is shown and is
        // then incremented to 1, so with ads ready one shows every third call; when none is ready
        // the counter keeps climbing and each later call retries.
        if (Commondata.vedio_count >= 3) {           
            int verifyWhich = UnityEngine.Random.Range(0, 2);
            if (verifyWhich == 0) {
                if (Advertisement.IsReady("video")) {
                    Commondata.vedio_count = 0;
                    Advertisement.Show("video");
                } else if (GoogleMobileAd.IsInterstitialReady) {
                    GoogleMobileAd.ShowInterstitialAd();
                    Commondata.vedio_count = 0;
                }
            } else {
                if (GoogleMobileAd.IsInterstitialReady) {
                    GoogleMobileAd.ShowInterstitialAd();
                    Commondata.vedio_count = 0;
                } else if (Advertisement.IsReady("video")) {
                    Commondata.vedio_count = 0;
                    Advertisement.Show("video");
                }
            }
        }
        Commondata.vedio_count++;
    }

    private void ShowDownAds() {
        if (Commondata.downbuttonAds_count >= 3) {      
            int verifyWhich = UnityEngine.Random.Range(0, 2);
            if (verifyWhich == 0) {
                if (Advertisement.IsReady("video")) {
                    // Same scheme as ShowAds on its own counter, plus downbuttonAdsShow_count,
                    // which tallies the ads actually shown.
                    Commondata.downbuttonAdsShow_count++;            
                    Commondata.downbuttonAds_count = 0;
                    Advertisement.Show("video");
                } else if (GoogleMobileAd.IsInterstitialReady) {
                    GoogleMobileAd.ShowInterstitialAd();
                    Commondata.downbuttonAdsShow_count++;
                    Commondata.downbuttonAds_count = 0;
                }
            } else {
                if (GoogleMobileAd.IsInterstitialReady) {
                    GoogleMobileAd.ShowInterstitialAd();
                    Commondata.downbuttonAdsShow_count++;
                    Commondata.downbuttonAds_count = 0;
                } else if (Advertisement.IsReady("video")) {
                    Commondata.downbuttonAds_count = 0;
                    Commondata.downbuttonAdsShow_count++;
                    Advertisement.Show("video");
                }
            }
        }
        Commondata.downbuttonAds_count++;
    }


    public void ClickMainSceneMethod() {
        if (Commondata.IsMouseOveUGUI) {
            return;
        }
        if (Debug.isDebugBuild) {
            print("SceneChanger ClickMethod ...");
        }


        ShowDownAds();
        Click();
    }

    public void FinshWatchVedio(ShowResult result) {
        // Only a fully watched ad leads on to the scene change; a skipped or failed ad leaves the
        // player where they are.
        switch (result) {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                Click();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    public void ClickDanceMethed() {
        if (Commondata.IsMouseOveUGUI) {
            return;
        }
        if (Debug.isDebugBuild) {
            print("SceneChanger ClickMethod ...");
        }


        Click();
    }

    public void ARBackMethod() {
        if (Commondata.IsMouseOveUGUI) {
            return;
        }

        if (Debug.isDebugBuild) {
            print("AR SceneChanger ClickMethod ...");
        }

        ShowAds();
        Click();
    }


    public void DanceBackMethod() {
        if (Commondata.IsMouseOveUGUI) {
            return;
        }

        if (Debug.isDebugBuild) {
            print("Dance SceneChanger ClickMethod ...");
        }

        ShowAds();
        Click();
    }

    public void BackClickMethod() {
        if (Commondata.IsMouseOveUGUI) {
            return;
        }
        if (Debug.isDebugBuild) {
            print("SceneChanger BackClickMethod ...");
        }

        ShowAds();
        Back();
    }

    public bool Click() {
        if (Debug.isDebugBuild) {
            print("SceneChanger Click ...");
        }
        // Flags are checked in this priority, so _IsBack wins over any hotspot or scene name set
        // on the component.
        if (_IsBack) {
            return Back();
        } else if (_IsHotSpot) {
            return GotoByHotSpotName(_HotSpotName, _NotChangeSameScene);
        } else if (_IsLogHistroy) {
            return GotoScene(_SceneName, _NotChangeSameScene);
        } else {
            return GotoSceneWithoutHistory(_SceneName, _NotChangeSameScene);
        }
    }

    void Start() {
        Init();
    }

    public static void Init() {
        if (s_inited) {
            return;
        }
        ReInit();
    }

    public static void ReInit() {
        s_inited = true;

        TextAsset ta_SceneChangerHotSpotFile = Resources.Load<TextAsset>("json/sceneChanger_hotSpot");
        s_hotspotSceneDict = LitJson.JsonMapper.ToObject<Dictionary<string, string>>(ta_SceneChangerHotSpotFile.text);
    }

    public static string GetSceneNameByHotSpotName(string hotSpotName) {
        Init();
        if (s_hotspotSceneDict.ContainsKey(hotSpotName)) {
            return s_hotspotSceneDict[hotSpotName];
        }
        return string.Empty;
    }


    public static bool GotoSceneWithoutHistory(string sceneName, bool notChangeSameScene) {
        Init();
        Debug.Log("sceneName: " + sceneName);

        if (notChangeSameScene) {
            // Compares against the active scene's name, so a jump to the current scene returns
            // false and loads nothing.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == sceneName) {
                return false;
            }
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
        return true;
    }

    public static bool GotoScene(string sceneName, bool notChangeSameScene) {
        if (!GotoSceneWithoutHistory(sceneName, notChangeSameScene)) return false;

        int count = s_sceneHistoryList.Count;
        if (count >= s_max_scene_length) {
            s_sceneHistoryList.RemoveAt(0);
        }
        // SceneManager.LoadScene completes on the next frame, so the active scene here is still
        // the one being left, and that name is what Back returns to. With the cap of 5, holding A
        // to E and then leaving F drops A and appends F.
        s_sceneHistoryList.Add(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        return true;
    }

    public static bool GotoByHotSpotName(string hotSpotName, bool notChangeSameScene) {
        Init();
        if (!s_hotspotSceneDict.ContainsKey(hotSpotName)) {
            return false;
        }
        string sceneName = s_hotspotSceneDict[hotSpotName];
        // A hotspot mapped to an empty scene name is treated like an unknown one and returns
        // false.
        if (string.IsNullOrEmpty(sceneName)) {
            return false;
        }
        return GotoScene(sceneName, notChangeSameScene);
    }

    public static bool IsSceneHistroyEmpty() {
        return s_sceneHistoryList.Count == 0;
    }

    public static bool Back() {
        Init();
        if (IsSceneHistroyEmpty()) return false;

        int count = s_sceneHistoryList.Count;
        // Pops the newest entry before loading it and passes false so the jump happens even if it
        // names the current scene; nothing is pushed, so repeated Back calls walk further back
        // until the list is empty.
        String sceneNameOfBack = s_sceneHistoryList[count - 1];
        s_sceneHistoryList.RemoveAt(count - 1);
        return GotoSceneWithoutHistory(sceneNameOfBack, false);
    }

    public static void DbgPrintHistory() {
        print("***** sceneChange history List *****");
        foreach (var sceneName in s_sceneHistoryList) {
            print(sceneName);
        }
    }
}
