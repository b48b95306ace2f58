/*
 * On Awake starts an analytics session with the iOS and Android keys set in the inspector and full
 * logging. Start keeps the device screen from sleeping while the app runs.
 */
using UnityEngine;


public class LoadGoogleAnAlysic : MonoBehaviour {

	[Header( "Flurry Settings" )]
	[SerializeField] string _iosApiKey       = string.Empty;
	[SerializeField] string _androidApiKey   = string.Empty;

    private void Awake()
    {
        Analytics.IAnalytics analytics = Analytics.MonoSingleton<Analytics.Flurry>.Instance;
        analytics.SetLogLevel(Analytics.LogLevel.All);
        analytics.StartSession(_iosApiKey, _androidApiKey);
    }

    // Use this for initialization
    void Start () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
