/*
 * Runs the rewarded-video gift flow. Show plays the "rewardedVideo" ad, opens panel1 and hides the
 * banner. FinshWatchVedio opens the gift panel through Show2 only when the video finished. Show2
 * deals the amounts 30, 60, 50 and 200 to four labels in random order. The first SelectGift
 * credits the chosen amount and animates it, and a second SelectGift closes the panel.
 * TweenScalEnd reveals the other amounts and calls Close2 three seconds later. Close2 restores the
 * banner and sends the picked amount through Messager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using System;
using System.Collections.Generic;

public class AdsVedio : MonoBehaviour {

	public static AdsVedio instace;

	public GameObject panel1;

	public GameObject panel2;

	public GameObject label_obj;

	/// <summary>
	/// Zero-based index of the picked gift, taken from the button object's name.
	/// </summary>
	private int tag2;

	public GameObject[] selectbutton;

	public UILabel[] selectlabel;

	/// <summary>
	/// Set by the first SelectGift after Show2, so later taps close the panel instead of crediting
	/// coins again.
	/// </summary>
	private bool is_select;

	/// <summary>
	/// Show2 adds four values and its four RandomCoinCount calls remove all four, so each round
	/// starts with exactly four entries.
	/// </summary>
	private List<string> list_coin_count = new List<string>();

	private string coin_count = string.Empty;

	void Awake(){
		instace = this;
	}

	void  Start () {
	
	}
	public void Show()
	{
		// With no video ready there is nothing to play, so panel1 and the banner stay as they are.
		if(!Advertisement.IsReady("rewardedVideo"))
		{
			return;
		}
		if(panel1)
		{
			panel1.SetActive(true);
		}
		ShowVideo();
		AdsControl.instace.HideBanner();
	}
	public void Show2()
	{
		if(panel1)
		{
			panel1.SetActive(false);
		}
		label_obj.SetActive(true);
		is_select = false;
		panel2.SetActive(true);

		list_coin_count.Add("30");
		list_coin_count.Add("60");
		list_coin_count.Add("50");
		list_coin_count.Add("200");

		// Each call removes the value it returns, so the four labels get all four amounts with
		// none repeated, for example 50, 30, 200, 60.
		selectlabel[0].text = RandomCoinCount();
		selectlabel[1].text = RandomCoinCount();
		selectlabel[2].text = RandomCoinCount();
		selectlabel[3].text = RandomCoinCount();
		// Tweens are reset and labels hidden until a pick reveals them. selectlabel needs at least
		// as many entries as selectbutton.
		for(int i=0;i<selectbutton.Length;i++)
		{
			selectbutton[i].GetComponent<TweenScale>().ResetToBeginning();
			selectbutton[i].GetComponent<TweenScale>().enabled = false;
			selectlabel[i].gameObject.SetActive(false);
			selectlabel[i].gameObject.GetComponent<TweenScale>().ResetToBeginning();
			selectlabel[i].gameObject.GetComponent<TweenScale>().enabled = false;
		}
		AdsControl.instace.HideBanner();
	}
	string RandomCoinCount()
	{
		string str = "30";
		// Random.Range with int bounds excludes the maximum, so num is always a valid index. The
		// list must not be empty.
		int num = UnityEngine.Random.Range(0,list_coin_count.Count);
		str = list_coin_count[num];
		list_coin_count.RemoveAt(num);
		return str;
	}
	public void Close2()
	{
		// A tap after the pick and the timed close both come here; only the first one closes.
		if(!panel2.activeSelf)
		{
			return;
		}
		panel2.SetActive(false);
		AdsControl.instace.ShowBanner();
		TouchGift.instace.ResetPosition();
		// coin_count is the last picked amount without its plus sign, for example "60".
		Messager.PutMessage(coin_count);
	}

	public void ShowVideo()
	{
		if (Advertisement.IsReady("rewardedVideo")) {
			// FinshWatchVedio receives the outcome once the ad closes.
			var options = new ShowOptions { resultCallback = FinshWatchVedio };
			Advertisement.Show ("rewardedVideo", options);
		}
	}
	public void FinshWatchVedio(ShowResult result)
	{
		switch (result)
		{
		// Only a finished video opens the gift panel. Skipped or failed videos hide panel1 and
		// bring the banner back.
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			Show2();
			break;
		case ShowResult.Skipped:
			if(panel1)
			{
				panel1.SetActive(false);
			}
			AdsControl.instace.ShowBanner();
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			if(panel1)
			{
				panel1.SetActive(false);
			}
			AdsControl.instace.ShowBanner();
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}
	public void SelectGift(GameObject obj)
	{
		label_obj.SetActive(false);

		if(is_select)
		{
			Close2();
		}
		else
		{
			is_select = true;
			// Button names must be integers starting at 1, so a button named 3 gives tag2 = 2.
			tag2 = int.Parse(obj.name) - 1;
			// The label is parsed before the plus sign is added below, which keeps it a plain
			// integer.
			DAL.DALPetExp.AddCoin(int.Parse(selectlabel[tag2].text));
			coin_count = selectlabel[tag2].text;
			selectbutton[tag2].GetComponent<TweenScale>().enabled = true;
			selectbutton[tag2].GetComponent<TweenScale>().ResetToBeginning();
			selectbutton[tag2].GetComponent<TweenScale>().PlayForward();
			
			selectlabel[tag2].text = "+"+selectlabel[tag2].text;
			selectlabel[tag2].gameObject.SetActive(true);
			selectlabel[tag2].gameObject.GetComponent<TweenScale>().ResetToBeginning();
			selectlabel[tag2].gameObject.GetComponent<TweenScale>().enabled = true;
		}
	}

	public void TweenScalEnd()
	{
		// After a pick, the amounts under the unchosen gifts are shown as well.
		if(is_select)
		{
			for(int i = 0 ; i < selectlabel.Length;i++)
			{
				if(i != tag2)
				{
					selectlabel[i].gameObject.SetActive(true);
				}
			}
		}
		// The delayed close is scheduled on every call, whether a gift was picked or not.
		StartCoroutine(WaitToClose());
	}
	IEnumerator WaitToClose()
	{
		yield return new WaitForSeconds(3f);
		Close2();
	}
}
