/*
 * Initializes Unity Ads on Start and shows the default placement on demand.
 */
using UnityEngine;
using UnityEngine.Advertisements;


public class UnityAdsControl : MonoBehaviour
{
    [SerializeField] string iosGameId;
    [SerializeField] string androidGameId;
    [SerializeField] bool enableTestMode=false;

    public void Start()
    {
        string gameId = null;
        gameId = "YOUR_UNITY_ADS_GAME_ID";

        // Checks run in order: an empty id logs an error, an unsupported platform a warning, an
        // already initialized SDK a plain log; Initialize runs only when all three pass.
        if (string.IsNullOrEmpty(gameId))
        {
            Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
        }
        else if (!Advertisement.isSupported)
        {
            Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
        }
        else if (Advertisement.isInitialized)
        {
            Debug.Log("Unity Ads is already initialized.");
        }
        else
        {
            Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", gameId, (enableTestMode ? "enabled" : "disabled")));
            Advertisement.Initialize(gameId, enableTestMode);
        }
    }

    public void Show()
    {
        Advertisement.Show();
    }
}
