/*
 * Shows a cross-promotion window for other apps, driven by a JSON descriptor that is downloaded
 * from DescriptorUrl and cached in the data folder. Awake keeps one persistent instance, then
 * either loads the cache and runs updateUI or downloads at once. A download goes through
 * HandleResponse, which caches a first or higher-version descriptor and calls updateUI. updateUI
 * picks the next app in rotation, fetches its icon if it is not on disk, shows the promo button
 * and starts a daily update check when one is due. ShowPromoWindow then shows the icon and wires
 * both buttons to open the app by package id, subject to CanShowAds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia.CrossPromo
{
    public class CrossPromoController : MonoBehaviour
    {

        #region Const
        const string KEY_ENABLED = "IsEnabled";
        const string KEY_IOS = "-iOS";
        const string KEY_ANDROID = "-" + "Android";
        /// <summary>
        /// The parser reads Version and games at the top level, and name, icon and pkg for each
        /// app.
        /// </summary>
        const string KEY_VERSION = "Version";
        const string KEY_APP_PREFIX = "games";
        const string KEY_APP_TITLE = "name";
        const string KEY_IMAGE_URL = "icon";
        const string KEY_ID = "pkg";
        const string KEY_FRAME_COLOR = "FrameColor";
        const string KEY_NEW_TEXT_COLOR = "NewTextColor";
        const string KEY_PLAY_BTN_COLOR = "PlayBtnColor";
        const string KEY_TEXT_BTN_COLOR = "PlayBtnTextColor";
        #endregion
        #region Classes
        /// <summary>
        /// IconUrl holds the icon's name, which is appended to ImageBaseUrl to download it and
        /// reused as its cached file name.
        /// </summary>
        private class AppItem
        {
            public string AppTitle { get; set; }
            public string IconUrl { get; set; }
            public string Id { get; set; }

            public void Print()
            {
                Debug.Log("Title: " + AppTitle + ", icon url: " + IconUrl + ", id: " + Id);
            }
        }

        /// <summary>
        /// ParseResponse fills only Version, AppsCount and Items, so AppsCount equals Items.Count.
        /// </summary>
        class CrossPromoDescriptor
        {
            public CrossPromoDescriptor()
            {
                Items = new List<AppItem>();
            }
            public bool IsEnabled { get; set; }
            public Color FrameColor { get; set; }
            public Color NewTextColor { get; set; }
            public Color PlayBtnColor { get; set; }
            public Color PlayBtnTextColor { get; set; }
            public AppItem App { get; set; }
            public int AppsCount { get; set; }
            public int Version { get; set; }
            public List<AppItem> Items { get; set; }
        }
        /// <summary>
        /// Runs an iterator on owner and keeps its latest yielded value in result, so a caller can
        /// wait on coroutine and then read the final one.
        /// </summary>
        class CoroutineWithData
        {
            public Coroutine coroutine { get; private set; }
            public object result;
            IEnumerator target;
            public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
            {
                this.target = target;
                this.coroutine = owner.StartCoroutine(Run());
            }

            IEnumerator Run()
            {
                while (target.MoveNext())
                {
                    result = target.Current;
                    yield return result;
                }
            }
        }
        #endregion

        public static CrossPromoController Instance;
        private CrossPromoDescriptor _currentDesc;
        public string DescriptorUrl;
        /// <summary>
        /// Base address of the promo icons; downloadImage appends the icon's name to it.
        /// </summary>
        public string ImageBaseUrl = "http://203.0.113.10/image/";
        public GameObject PromoWindow;
        public GameObject PromoButton;
        public Button PlayBtn;
        public Button OkBtn;
        public Image PromoImage;
        public Image FrameImage;
        public Image NewTextImage;
        public Image PlayBtnText;
        public bool LogOn = true;
        /// <summary>
        /// Static, so it survives scene loads; once it is set, updateUI starts no further update
        /// check.
        /// </summary>
        static bool _updatesChecked = false;
        private static string _curPromoSpriteUrl = string.Empty;
        private static string _curPromoPkg = string.Empty;
        /// <summary>
        /// AdShown is set when a descriptor download starts and cleared on a download or icon
        /// failure; AdLoaded is set once the chosen icon is on disk.
        /// </summary>
        public static bool AdShown = false;
        public static bool AdLoaded = false;


        void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                // With a cache, updateUI prepares its icon and button first and decides whether to
                // check for updates; without one, nothing shows until the download is handled.
                if (Utils.ConfigFileExists())
                {
                    loadConfig();
                    StartCoroutine(updateUI());
                }
                else
                {
                    checkForUpdates();
                }
            }
        }

        void checkForUpdates()
        {
            if (LogOn)
            {
                Debug.Log("----checkForUpdates----");
            }
            // Set before downloading, so the updateUI run by HandleResponse shows the button
            // instead of checking again.
            _updatesChecked = true;
            StartCoroutine(DownloadJsonDescriptor());
        }

        void loadConfig()
        {
            var json = File.ReadAllText(Utils.GetSettingsFilePath());
            _currentDesc = ParseResponse(json);
        }

        IEnumerator DownloadJsonDescriptor()
        {
            AdShown = true;
            WWW www = new WWW(DescriptorUrl);
            yield return www;
            if (www.error != null)
            {
                AdShown = false;
                Debug.LogError("CrossPromo: WWW error: " + www.error);
                www.Dispose();
                yield break;
            }

            if (LogOn)
            {
                Debug.Log("CrossPromo: Descriptor downloaded");
            }
            // The WWW is disposed only after HandleResponse has finished, including its updateUI
            // and any icon download.
            yield return StartCoroutine(HandleResponse(www.text));
            www.Dispose();
        }

        IEnumerator HandleResponse(string responseJson)
        {
            var descriptor = ParseResponse(responseJson);
            // A descriptor that lists no app is never cached, since updateUI needs one to show.
            if (Utils.ConfigFileExists())
            {
                // Only a strictly higher Version that lists an app replaces the cache; any other keeps
                // the current file. This relies on _currentDesc having been loaded from that file
                // in Awake.
                if (descriptor.Version > _currentDesc.Version && descriptor.AppsCount > 0)
                {
                    // Old icons are deleted so that updateUI downloads the new descriptor's icons
                    // afresh.
                    for (int i = 0; i < _currentDesc.AppsCount; i++)
                    {
                        var imgPath = Utils.GetImagePath(_currentDesc.Items[i].IconUrl);
                        if (File.Exists(imgPath))
                        {
                            File.Delete(imgPath);
                        }
                    }
                    File.WriteAllText(Utils.GetSettingsFilePath(),responseJson);
                    // Today's day of year, which updateUI compares with the current day to decide
                    // when to check again.
                    PlayerPrefs.SetInt("UpdateAdsFullTime",DateTime.Now.DayOfYear);
                    _currentDesc = descriptor;
                    // forceReplace skips the daily check and just shows the button. Example: a
                    // cached Version 3 and a downloaded Version 4 with two apps take this branch;
                    // a downloaded 3 does not.
                    yield return StartCoroutine(updateUI(true));
                }
                else
                {
                    if (LogOn)
                    {
                        Debug.Log("CrossPromo: Downloaded version is not new.");
                    }
                    if (PromoButton != null)
                    {
                        PromoButton.SetActive(true);    
                    }
                }
            }
            else if (descriptor.AppsCount > 0)
            {
                if (LogOn)
                {
                    Debug.Log("CrossPromo: First time file load");
                }
                // This and the version upgrade are the only writes; otherwise nothing new is
                // cached, and without a cache the next Awake downloads again.
                File.WriteAllText(Utils.GetSettingsFilePath(), responseJson);
                PlayerPrefs.SetInt("UpdateAdsFullTime", DateTime.Now.DayOfYear);
                _currentDesc = descriptor;
                // _updatesChecked is already true here, so updateUI shows the button without
                // checking again.
                yield return StartCoroutine(updateUI());
            }
            yield return null;
        }

        IEnumerator updateUI(bool forceReplace = false)
        {
            if (_currentDesc == null)
            {
                Debug.LogError("CrossPromo: desciptor is NULL");
                yield break;
            }

            // Rotates through the apps: an out-of-range stored index restarts at 0 and the next
            // index is saved. Example: with 3 apps and a stored 3, app 0 is chosen and 1 is saved.
            int id = PlayerPrefs.GetInt("AdsFullIndex", 0);
            
            id = id >= _currentDesc.AppsCount ? 0 : id;
            _curPromoSpriteUrl = _currentDesc.Items[id].IconUrl;
            _curPromoPkg = _currentDesc.Items[id].Id;
            PlayerPrefs.SetInt("AdsFullIndex", ++id);
            if (!File.Exists(Utils.GetImagePath(_curPromoSpriteUrl)))
            {
                if (LogOn)
                {
                    Debug.Log("downloadImage = " + _curPromoSpriteUrl);
                }

                var test = new CoroutineWithData(this, downloadImage(_curPromoSpriteUrl));
                yield return test.coroutine;
                // downloadImage yields its bool last, so result holds that bool once the coroutine
                // ends.
                var result = (bool)test.result;
                if (!result)
                {
                    Debug.LogError("CrossPromo: Failded to load image");
                    AdShown = false;
                }
                else
                {
                    AdLoaded = true;
                }
            }
            else
            {
                AdLoaded = true;
            }
            // An unforced first run compares the stored day of year with today; a missing value
            // defaults to today, so no check starts then.
            if (!forceReplace && !_updatesChecked)
            {
                if (PlayerPrefs.GetInt("UpdateAdsFullTime", DateTime.Now.DayOfYear) != DateTime.Now.DayOfYear)
                {
                    checkForUpdates();
                }
                else
                {
                    if (PromoButton != null)
                    {
                        PromoButton.SetActive(true);
                    }
                    _updatesChecked = true;
                }
            }
            else
            {
                if (PromoButton != null)
                {
                    PromoButton.SetActive(true);
                }
            }
        }


        /// <summary>
        /// Clears AdLoaded and hides the button, then reruns updateUI, which moves to the next app
        /// and shows the button again.
        /// </summary>
        public void UpdatePromoSprite()
        {
            AdLoaded = false;
            if (PromoButton != null)
            {
                PromoButton.SetActive(false);    
            }
            
            StartCoroutine(updateUI());
        }

        public void ShowPromoWindow(int hour = 0)
        {
            // Requires a loaded icon and enough time since the last showing, which is recorded
            // here for the next CanShowAds.
            if (CanShowAds(hour) && AdLoaded)
            {
                // Captures the package id chosen now, so a later updateUI does not change what
                // this window opens.
                UnityEngine.Events.UnityAction btnAction = getBtnAction(_curPromoPkg);
                PlayerPrefs.SetInt("FirstShowCross", 1);
                PlayerPrefs.SetString("AdsLastShowed", DateTime.Now.Ticks.ToString());
                PromoWindow.SetActive(true);
                // Removing the old listeners keeps one action per button across repeated showings.
                PlayBtn.onClick.RemoveAllListeners();
                OkBtn.onClick.RemoveAllListeners();
                PlayBtn.onClick.AddListener(btnAction);
                OkBtn.onClick.AddListener(btnAction);
                if (LogOn)
                {
                    Debug.Log("_curPromoSpriteUrl = " + _curPromoSpriteUrl);
                }
                // The sprite is rebuilt from the cached file on each showing, and is null if that
                // file is missing.
                PromoImage.sprite = Utils.GetPromoSprite(_curPromoSpriteUrl);
            }
        }

        #region Helpers


        /// <summary>
        /// Each games element becomes an AppItem via parseItem, in array order.
        /// </summary>
        CrossPromoDescriptor ParseResponse(string json)
        {
            string os = KEY_ANDROID;
            CrossPromoDescriptor res = new CrossPromoDescriptor();
            
            JSONNode N = JSON.Parse(json);
            res.Version = N[KEY_VERSION].AsInt;
            var array = N[KEY_APP_PREFIX].AsArray;
            
            res.AppsCount = array.Count;
            for (int i = 0; i < array.Count; i++)
            {
                var testItem = parseItem(array[i]);
                res.Items.Add(testItem);
            }
            return res;
        }

        private static AppItem parseItem(JSONNode node)
        {

            var res = new AppItem
            {
                AppTitle = (string) node[KEY_APP_TITLE],
                IconUrl = (string) node[KEY_IMAGE_URL],
                Id = (string) node[KEY_ID]
            };
            return res;
        }

        /// <summary>
        /// url is the icon's name. It is appended to ImageBaseUrl for the download and reused as
        /// the local file name, so GetImagePath rejects names that leave the data folder.
        /// </summary>
        IEnumerator downloadImage(string url)
        {
            WWW www = new WWW(ImageBaseUrl+url);

            yield return www;


            // On failure, false is yielded and nothing is written; either way the WWW is disposed
            // when the coroutine resumes after its last yield.
            if (www.error != null)
            {
                Debug.LogError("CrossPromo: WWW error: " + www.error);
                yield return false;
            }
            else
            {
                File.WriteAllBytes(Utils.GetImagePath(url), www.bytes);
                yield return true;
            }
            www.Dispose();
        }


        private UnityEngine.Events.UnityAction getBtnAction(string id)
        {
            return delegate 
            {
                var pkg = "https://play.google.com";
                 pkg = "market://" +"details?id=" + id;
                Application.OpenURL(pkg);
                return;
            };
        }


        /// <summary>
        /// DateTime ticks are 10,000,000 per second, and negative results clamp to 0. Example:
        /// 36,000,000,000 ticks give 3600.
        /// </summary>
        float TimeTicksToScened(long ticks)
        {
            if (LogOn)
            {
                Debug.Log("tickeScend = " + ticks / 10000000.0F);
            }
            return ticks / 10000000.0F > 0? ticks / 10000000.0F : 0;
        }

        /// <summary>
        /// True before the first showing, otherwise only once hour hours have passed since
        /// AdsLastShowed. Example: hour 2 needs 7200 seconds, and hour 0 always passes.
        /// </summary>
        public bool CanShowAds(int hour = 0)
        {
            return PlayerPrefs.GetInt("FirstShowCross", 0) == 0 || TimeTicksToScened((DateTime.Now.Ticks - Int64.Parse(PlayerPrefs.GetString("AdsLastShowed", DateTime.Now.Ticks.ToString())))) >= 3600 * hour;
        }

        /// <summary>
        /// Returns the AdLoaded flag, which updateUI sets once the chosen icon is on disk.
        /// </summary>
        public bool CrossPromoLoaded()
        {
            return AdLoaded;
        }

        #endregion
    }
}
