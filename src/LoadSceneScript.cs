/*
 * Loading screen. It keeps the device awake, prepares an interstitial ad and loads build index 1
 * without activating it. Update eases the slider toward _fillTarget by ProgressBarSpeed per
 * second, and shows the ad once after the bar passes 0.3 if it is ready. The coroutine allows
 * activation only after the bar has reached 1.
 */
using UnityEngine;
using System.Collections;

public class LoadSceneScript : MonoBehaviour {

	public UISlider LoadingProgressBar;
	protected float _fillTarget;
	private AsyncOperation _asyncOperation;
	/// <summary>
	/// Set once the ad has been shown, so it appears at most once.
	/// </summary>
	private bool isShowAds;
	public float ProgressBarSpeed = 2f;

	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		GoogleMobileAd.StartInterstitialAd();
		GoogleMobileAd.LoadInterstitialAd();
		LoadGame();
	}

	protected virtual void Update () {
		LoadingProgressBar.value = Approach(LoadingProgressBar.value, _fillTarget, Time.deltaTime * ProgressBarSpeed);
		if (LoadingProgressBar.value > 0.3f && GoogleMobileAd.IsInterstitialReady && !isShowAds)
		{
			isShowAds = true;
			GoogleMobileAd.ShowInterstitialAd();
		}
	}

	public void LoadGame()
	{
		StartCoroutine(LoadAsynchronously());
	}

	protected virtual IEnumerator LoadAsynchronously()
	{
		LoadingProgressBar.value = 0f;
		_asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1);
		_asyncOperation.allowSceneActivation = false;

		// With activation held back, Unity's progress stops at 0.9, so this loop ends there and
		// the target jumps to 1.
		while (_asyncOperation.progress < 0.9f)
		{
			_fillTarget = _asyncOperation.progress;
			yield return null;
		}

		_fillTarget = 1f;
		// Exact comparison is enough because Approach returns the target itself once a step would
		// pass it.
		while (LoadingProgressBar.value != _fillTarget)
		{
			yield return null;
		}
		_asyncOperation.allowSceneActivation = true;
	}

	void SetLoadingPercentage(float silder_num)
	{
		this.gameObject.GetComponent<UISlider>().value = silder_num;
	}

	/// <summary>
	/// Moves from toward to by amount without overshooting. For example, 0.5 toward 0.6 by 0.2
	/// gives 0.7, which is past the target, so 0.6 is returned. Equal values take the else branch
	/// and come back as to.
	/// </summary>
	public static float Approach(float from, float to, float amount)
	{
		if (from < to)
		{
			from += amount;
			if (from > to)
			{
				return to;
			}
		}
		else
		{
			from -= amount;
			if (from < to)
			{
				return to;
			}
		}
		return from;
	}
}
