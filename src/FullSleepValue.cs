/*
 * Offers a button that refills the pet's sleep status, shown while that status is 66 or lower.
 * Start picks the payment path: a rewarded video ad if one is ready, otherwise a charge of 50
 * coins. Both paths end in FullSleepResult. It plays a particle effect, wakes the animation
 * controller, adds 100 sleep and hides the button once the status is almost full.
 */
using UnityEngine;
using DB;
using DAL;

using UnityEngine.Advertisements;

public class FullSleepValue:MonoBehaviour
{
	public ParticleSystem _sleep_full;
	public GameObject _obj_coin;
	public GameObject _obj_ads;

	void Start()
	{
		if (DALPetStatus.GetStatusObj_Sleep().GetValue() <= 66)
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}

		if (Advertisement.IsReady("rewardedVideo"))
		{
			if(_obj_ads)
			{
				_obj_ads.SetActive(true);
			}
			if(_obj_coin)
			{
				_obj_coin.SetActive(false);
			}
		}
		else
		{
			if(_obj_ads)
			{
				_obj_ads.SetActive(false);
			}
			if(_obj_coin)
			{
				_obj_coin.SetActive(true);
			}
		}
	}
	
	public void ButtonFullSleepValue()
	{
		// The path follows which object Start activated, not whether an ad is ready at this
		// moment.
		if(_obj_ads && _obj_ads.activeSelf)
		{
			AdsFullSleep();
		}
		else
		{
			CoinFullSleep();
		}
	}

	void CoinFullSleep()
	{
		// With fewer than 50 coins nothing happens and no coins are taken.
		if (DALPetExp.GetCoinCount () < 50)
		{
			return;
		}
		
		DALPetExp.SubCoin (50);

		FullSleepResult ();
	}

	void AdsFullSleep()
	{
		ShowVideo();
	}

	void FullSleepResult()
	{
		_sleep_full.gameObject.SetActive (true);
		_sleep_full.Play ();
		FindObjectOfType<GLAniController>().ToAwake();
		DALPetStatus.GetStatusObj_Sleep().AddValue(100);
		if(DALPetStatus.GetStatusObj_Sleep().IsAlmostFull())
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}
	}

	public void ShowVideo()
	{
		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions {resultCallback = FinshWatchVedio};
			Advertisement.Show("rewardedVideo", options);
		}
	}

	//显示广告的情况
	public void FinshWatchVedio (ShowResult result)
	{
		// Finished, Skipped and Failed all lead to the same refill.
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			FullSleepResult();
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			FullSleepResult();
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			FullSleepResult ();
			break;
		}
	}
}
