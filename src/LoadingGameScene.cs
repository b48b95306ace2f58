/*
 * Entry loader. Awake initialises the ad SDK if needed. Start picks the saved scene name, or
 * DefaultSceneName when none is saved, starts the load and prepares an interstitial. StartLoading
 * raises the slider 0.01 per frame up to the async progress and tries the ad once progress passes
 * 0.3. It then fills the bar to 1 before allowing activation.
 */
using UnityEngine;
using System.Collections;
using DAL;

public class LoadingGameScene : MonoBehaviour {

	string WillLoadSceneName;

    public string DefaultSceneName = "LivingRoom_Scene";
	void Awake()
	{
		if (!GoogleMobileAd.IsInited)
		{
			GoogleMobileAd.Init();
		}
	}

    public UISlider mLoadingProgressBar;
    public int fps = 1;

	private AsyncOperation async;

	// Use this for initialization
	void Start () {    
        // An empty or null saved scene falls back to DefaultSceneName.
        if (string.IsNullOrEmpty(DAL.DALPetInfo.GetCurrentSence()))
        {
			
            WillLoadSceneName = DefaultSceneName;
        }
        else
        {
			
            WillLoadSceneName = DAL.DALPetInfo.GetCurrentSence();
        }
        
		StartCoroutine(StartLoading(WillLoadSceneName));
		
		GoogleMobileAd.StartInterstitialAd();
		GoogleMobileAd.LoadInterstitialAd();
		
	}

	void ShowAds()
	{
		// Does nothing until the interstitial has loaded.
		if(GoogleMobileAd.IsInterstitialReady)
		{
			GoogleMobileAd.ShowInterstitialAd();
		}
	}
	
	private AsyncOperation op;
	IEnumerator StartLoading(string scene)
    { 

		op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene); 
		
		float displayProgress = 0.0F;
		float toProgress = 0.0F;
		op.allowSceneActivation = false;

		// Progress stops at 0.9 while activation is held, which ends this loop.
		while (op.progress < 0.9f)
		{ 
			
			toProgress = op.progress;
			// The bar only catches up in 0.01 steps, one per frame. For example, reaching 0.45
			// from 0 takes about 45 frames.
			while (displayProgress < toProgress) {
				displayProgress += 0.01F;

				SetLoadingPercentage (displayProgress);
				yield return new WaitForEndOfFrame ();
				
			}
			// Runs on every pass once progress exceeds 0.3, so the ad is tried each frame until
			// one shows.
			if (op.progress>0.3f)
			{
				ShowAds();
			}
			yield return null;
			
		}
		
		toProgress = 1f;
		while (displayProgress < toProgress) {
			displayProgress += 0.01F;
			
			SetLoadingPercentage (displayProgress);
			yield return new WaitForEndOfFrame ();
			
		}
		// The scene switches only after the bar has visibly reached full.
		op.allowSceneActivation = true;
       
    }
	
    void SetLoadingPercentage(float displayProgress)
    {
        mLoadingProgressBar.value = displayProgress;
       
    }

}
