/*
 * Runs the main status HUD. Each frame, Update redraws five status bars from cached DALPetStatus
 * objects, along with the experience fill and the level label; while the pet is awake it shows at
 * most one tip panel, for the first status in alert. Start pairs buttons with labels, may show a
 * cross-promo window, and subscribes to Android gallery saves, which OnDestroy removes. The
 * screenshot flow shares the tex field: PostScreenshot fills it and opens the share panel, Save
 * and ShareButtonClick read it, and Deleat destroys it and restores the ad banner. Several click
 * handlers return early while Commondata.IsMouseOveUGUI is set.
 */
using UnityEngine;
using System.Collections;
using DAL;
using SA.Common.Pattern;
using Velnotia.CrossPromo;

public class UIStatusController : MonoBehaviour
{
    #region Text and Button
    public UISprite S_SelectedSceneButton;

    public UIProgressBar P_EntertainmentDegree;
    public UISprite P_EntertainmentDegreeBg;
    private float HappyDegree = 0;

    public UIProgressBar P_EatingDegree;
    public UISprite P_EatingDegreeBg;
    private float EatingDegree = 0;

    public UIProgressBar P_ShowerDegree;
    public UISprite P_ShowerDegreeBg;
    private float ShowerDegree = 0;

    public UIProgressBar P_SleepDegree;
    public UISprite P_SleepDegreeBg;
    private float SleepDegree = 0;

    public UIProgressBar p_BeaytyDegree;
    public UISprite p_BeaytyDegreeBg;
    private float BeautyDegree = 0;

    public UILabel L_CoinsCount;
    private int CoinsCount = 0;

    public UILabel L_InformationCount;
    private int InformationCount = 0;

    public UISprite S_ExperienceDegree;
    private float ExperienceDegree = 0;

    public UILabel L_Level;
    private int NowLevel = 0;

    private int NowExpAcc = 1;
    public UILabel L_ExpAcc;

    public UISprite S_AudioControlSprite;

    public GameObject ShareScreenShotPanelObj;
    public UITexture screenShotTexture;

    /// <summary>
    /// The lists are matched by index, so S_Labels[i] belongs to S_Buttons[i]. They are paired into
    /// B2L only when both lists have the same count.
    /// </summary>
    public System.Collections.Generic.List<UILabel> S_Labels = new System.Collections.Generic.List<UILabel>();
    public System.Collections.Generic.List<UIButton> S_Buttons = new System.Collections.Generic.List<UIButton>();
    System.Collections.Generic.Dictionary<UIButton, UILabel> B2L = new System.Collections.Generic.Dictionary<UIButton, UILabel>();
    #endregion

    #region Data
    /// <summary>
    /// if UIStatus need alert
    /// </summary>
    private float AlertRate = 20;

    private string StatusHappyID = "S_happy";
    private string StatusHungerID = "S_hunger";
    private string StatusCleanID = "S_clean";
    private string StatusSleepID = "S_sleep";
    private string StatusBeautyID = "S_beauty";

    /// <summary>
    /// These are cached in Start and read every frame by SetStatusDegree, so each status id must
    /// resolve to an object.
    /// </summary>
    private DALPetStatus m_h;
    private DALPetStatus m_e;
    private DALPetStatus m_c;
    private DALPetStatus m_s;
    private DALPetStatus m_b;
    #endregion
    #region Init
    // Use this for initialization
    void Start()
    {
        // Removed again in OnDestroy so the singleton stops calling into this controller once it
        // is destroyed.
        AndroidCamera.Instance.OnImageSaved += OnAndroidImageSaved;

        // A missing pref reads as 0, which marks the very first launch: the pref is set and no
        // promo is shown. On later launches the promo appears once while
        // Commondata.isFirstLoadGame is still true.
        if (PlayerPrefs.GetInt("FirstLoadGame", 0) == 0)
        {
            PlayerPrefs.SetInt("FirstLoadGame", 1);
            Commondata.isFirstLoadGame = false;
        }
        else
        {
            if (Commondata.isFirstLoadGame)
            {
                if (CrossPromoController.Instance != null)
                {
                    CrossPromoController.Instance.ShowPromoWindow(4);
                }
                Commondata.isFirstLoadGame = false;
            }
        }


        // if Input count == Button Count , Bundle Buttons and labels
        if (S_Labels.Count == S_Buttons.Count)
        {
            for (int i = 0; i < S_Labels.Count; i++)
            {
                B2L.Add(S_Buttons[i], S_Labels[i]);
            }
        }

        //Button press to show lable
        foreach (var button in S_Buttons)
        {
            // Assigning onPress replaces any handler already on that button's listener rather than
            // adding to it.
            UIEventListener.Get(button.gameObject).onPress = OnPress_ShowLable;
        }

        //Stop Default Animation Label
        if (B2L[S_SelectedSceneButton.transform.parent.GetComponent<UIButton>()].GetComponent<TweenAlpha>() != null)
        {
            // Looks up the label paired with the button that is the parent of
            // S_SelectedSceneButton. That button must be in S_Buttons, with equal list counts, or
            // the dictionary indexer throws.
            B2L[S_SelectedSceneButton.transform.parent.GetComponent<UIButton>()].GetComponent<TweenAlpha>().Toggle();
        }

        //init Sound
        SetSound();

        // get label set value
        m_h = DALPetStatus.GetObjById(StatusHappyID);
        m_e = DALPetStatus.GetObjById(StatusHungerID);
        m_c = DALPetStatus.GetObjById(StatusCleanID);
        m_s = DALPetStatus.GetObjById(StatusSleepID);
        m_b = DALPetStatus.GetObjById(StatusBeautyID);
    }

    private void OnDestroy()
    {
        if(AndroidCamera.Instance != null)
        {
            AndroidCamera.Instance.OnImageSaved -= OnAndroidImageSaved;
        }
    }

    #endregion
    #region Set

    /// <summary>
    /// Only a press reacts, not a release, and every label with a TweenAlpha responds, not just the
    /// pressed button's. If IsInvoking finds pending Invoke calls on the tween, the tween restarts;
    /// otherwise Toggle reverses its direction.
    /// </summary>
    private void OnPress_ShowLable(GameObject go, bool on)
    {
        foreach (var lable in S_Labels)//show lable 
        {
            if (lable.transform.GetComponent<TweenAlpha>() != null && on)//get the lable default animation to show and hide
            {
                if (lable.transform.GetComponent<TweenAlpha>().IsInvoking())//show
                {
                    lable.transform.GetComponent<TweenAlpha>().ResetToBeginning();
                }
                else//hide
                {
                    lable.transform.GetComponent<TweenAlpha>().Toggle();
                }
            }
        }
    }

    void SetSound()
    {
        if (DAL.DALPetInfo.UseSound)
        {
            S_AudioControlSprite.spriteName = "Voice-Saloon";
        }
        else
        {
            S_AudioControlSprite.spriteName = "Ban-Saloon";
        }
    }

    void SetSelectButtonSprite()
    {
        S_SelectedSceneButton.gameObject.SetActive(true);
    }

    void SetStatusDegree()
    {
        // Each degree is value over max, so 30 of 100 gives 0.3, the fill fraction used by the
        // bars.
        HappyDegree = m_h.GetValue() / m_h.GetMaxValue();
        EatingDegree = m_e.GetValue() / m_e.GetMaxValue();
        ShowerDegree = m_c.GetValue() / m_c.GetMaxValue();
        SleepDegree = m_s.GetValue() / m_s.GetMaxValue();
        BeautyDegree = m_b.GetValue() / m_b.GetMaxValue();

        // The else-if chain shows one tip per call, in the fixed priority hunger, sleep, clean,
        // beauty. Happiness raises no tip, and none appears while the pet sleeps.
        if (!DALPetInfo.IsSleeping())
        {
            if (m_e.IsAlertValue())
            {
                //飢飯
                if (TipBombBoxScirpt.instace != null)
                {
                    TipBombBoxScirpt.instace.PanelShowEat(false);
                }
            }
            else if (m_s.IsAlertValue())
            {
                //睡覺
                if (TipBombBoxScirpt.instace != null)
                {
                    TipBombBoxScirpt.instace.PanelShowSleep(false);
                }
            }
            else if (m_c.IsAlertValue())
            {
                //洗澡
                if (TipBombBoxScirpt.instace != null)
                {
                    TipBombBoxScirpt.instace.PanelShowClean(false);
                }
            }
            else if (m_b.IsAlertValue())
            {
                //梳妝臺
                if (TipBombBoxScirpt.instace != null)
                {
                    TipBombBoxScirpt.instace.PanelShowBeau(false);
                }
            }
        }
    }

    void SetExperienceDegree()
    {
        // Progress inside the current level: the EXP earned in this level divided by the EXP
        // needed to level up.
        ExperienceDegree = DALPetExp.GetEXPofLevel() / DALPetExp.GetEXPForUplevel();
    }

    void ShowExperienceDegree()
    {
        SetExperienceDegree();
        S_ExperienceDegree.fillAmount = ExperienceDegree;
    }

    void SetCoinsCount()
    {
        CoinsCount = DALPetExp.GetCoinCount();
    }

    void ShowCoinsCount()
    {
        SetCoinsCount();
        L_CoinsCount.text = CoinsCount.ToString();
    }

    void SetCartNewMessageCount(int count)
    {
    }

    void ShowCartNewMessageCount(int count)
    {
        SetCartNewMessageCount(count);
    }

    void SetLevel()
    {
        NowLevel = DALPetExp.GetCurrentLevel();
    }

    void ShowLevel()
    {
        SetLevel();
        L_Level.text = NowLevel.ToString();
    }

    void SetExpAcc()
    {
        NowExpAcc = DALPetExp.GetEXPAccelerator();
    }

    void ShowExpAcc()
    {
        SetExpAcc();
        L_ExpAcc.text = NowExpAcc.ToString();
    }

    /// <summary>
    /// AlertValue is a percentage compared against the 0..1 bar value. With AlertValue 20, a bar at
    /// 0.15 gets sprite depth 3 and a bar at 0.5 gets depth 5, which changes its draw order. An
    /// empty ItemId reuses the AlertRate left by the previous call.
    /// </summary>
    void ChangeStatusProgressColor(UIProgressBar bar, string ItemId)
    {
        if (!string.IsNullOrEmpty(ItemId))
        {
            AlertRate = DALPetStatus.GetObjById(ItemId).AlertValue;
        }

        if (bar.value <= AlertRate / 100)
        {
            bar.GetComponent<UISprite>().depth = 3;
        }
        else
        {
            bar.GetComponent<UISprite>().depth = 5;
        }
    }

    /// <summary>
    /// Called every frame from Update, so all status, experience and level widgets track the DAL
    /// data without events.
    /// </summary>
    void ShowStatusDegree()
    {
        SetStatusDegree();
        SetSelectButtonSprite();

        P_EntertainmentDegree.value = HappyDegree;
        // The background fill runs 0.02 past the bar once the bar reaches 0.02, so 0.5 gives 0.52.
        // Below that both match, and a nearly empty bar shows no extra edge.
        if (HappyDegree >= 0.02f)
        {
            P_EntertainmentDegreeBg.fillAmount = HappyDegree + 0.02f;
        }
        else 
        {
            P_EntertainmentDegreeBg.fillAmount = HappyDegree;
        }

        P_EatingDegree.value = EatingDegree;
        if (EatingDegree >= 0.02f)
        {
            P_EatingDegreeBg.fillAmount = EatingDegree + 0.02f;
        }
        else
        {
            P_EatingDegreeBg.fillAmount = EatingDegree;
        }

        P_ShowerDegree.value = ShowerDegree;
        if (ShowerDegree >= 0.02f)
        {
            P_ShowerDegreeBg.fillAmount = ShowerDegree + 0.02f;
        }
        else
        {
            P_ShowerDegreeBg.fillAmount = ShowerDegree;
        }

        P_SleepDegree.value = SleepDegree;
        if (SleepDegree >= 0.02f)
        {
            P_SleepDegreeBg.fillAmount = SleepDegree + 0.02f;
        }
        else
        {
            P_SleepDegreeBg.fillAmount = SleepDegree;
        }

        p_BeaytyDegree.value = BeautyDegree;
        if (BeautyDegree >= 0.02f)
        {
            p_BeaytyDegreeBg.fillAmount = BeautyDegree + 0.02f;
        }
        else
        {
            p_BeaytyDegreeBg.fillAmount = BeautyDegree;
        }

        ShowExperienceDegree();

        ShowLevel();

        // These run after the bar values are set, because the depth choice reads bar.value.
        ChangeStatusProgressColor(P_EntertainmentDegree, StatusHappyID);
        ChangeStatusProgressColor(P_EatingDegree, StatusHungerID);
        ChangeStatusProgressColor(P_ShowerDegree, StatusCleanID);
        ChangeStatusProgressColor(P_SleepDegree, StatusSleepID);
        ChangeStatusProgressColor(p_BeaytyDegree, StatusBeautyID);
    }

    /// <summary>
    /// Flips the sound flag and refreshes the speaker sprite. It is ignored while the pointer is
    /// over UGUI.
    /// </summary>
    public void AudioControlButtonClick()
    {
        if (Commondata.IsMouseOveUGUI)
        {
            return;
        }
            DAL.DALPetInfo.UseSound = !DAL.DALPetInfo.UseSound;
        SetSound();
    }

    public void SetEnableOrDisable(GameObject UIObject)
    {
        if (Commondata.IsMouseOveUGUI)
        {
            return;
        }
        UIObject.SetActive(!UIObject.activeSelf);
    }


    // Update is called once per frame
    void Update()
    {
        ShowStatusDegree();
    }
    #endregion

    public void ShareScreenShot()
    {
        if (Commondata.IsMouseOveUGUI)
        {
            return;
        }

        StartCoroutine(PostScreenshot());
    }
    Texture2D tex;
    IEnumerator PostScreenshot()
    {
        // We should only read the screen buffer after rendering is complete  
        yield return new WaitForEndOfFrame();

        // Create a texture the size of the screen, RGB24 format  
        int width = Screen.width;
        int height = Screen.height;
        // Each capture allocates a new screen-sized texture into tex, which Save, ShareButtonClick
        // and Deleat use later.
        tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        // Read screen contents into the texture  
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // Apply uploads the read pixels so the texture can be shown in screenShotTexture.
        tex.Apply();

//去掉黑边
		if(GameObject.Find("SleepSceneModifier")!=null&&GameObject.Find("SleepSceneModifier").GetComponent<FadeIn>()!=null)
		{
			  GameObject.Find("SleepSceneModifier").GetComponent<FadeIn>().StartFadeIn(1f);
		}

        screenShotTexture.mainTexture = tex;
        ShareScreenShotPanelObj.SetActive(true);

        // The ad banner stays hidden while the share panel is open, and Deleat shows it again.
        AdsControl.instace.HideBanner();
    }

    /// <summary>
    /// save to android or iOS camera roll
    /// </summary>
    public void Save()
    {
        SaveImageToGalalry(tex);
    }
    /// <summary>
    /// Saves the image to galalry.
    /// </summary>
    /// <param name="image">Image.</param>
    public void SaveImageToGalalry(Texture2D image)
    {

        // Platforms other than Android and iOS fall through without saving or reporting.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AndroidCamera.Instance.SaveImageToGallery(image, "Screenshot");
                break;
            case RuntimePlatform.IPhonePlayer:
                IOSCamera.Instance.SaveTextureToCameraRoll(image);
                break;
        }

        return;
    }

    private void OnAndroidImageSaved(GallerySaveResult res)
    {
        // Only Android saves arrive here, through the subscription made in Start. The gallery
        // result is wrapped as a UM_ImageSaveResult for OnImageSaved.
        var result = new UM_ImageSaveResult(res.imagePath, res.IsSucceeded);
        OnImageSaved(result);
    }

    private void OnImageSaved(UM_ImageSaveResult result)
    {
        if (result.IsSucceeded)
        {
            // Success shows the saved file path. Both outcomes add an Ok button whose action does
            // nothing further.
            var popup = new MNPopup("Image Saved", result.imagePath);
            popup.AddAction("Ok", () => { });
            popup.Show();
        }
        else
        {
            var popup = new MNPopup("Failed", "Image Save Failed");
            popup.AddAction("Ok", () => { });
            popup.Show();
        }
    }


    public void ShareButtonClick()
    {
        // Sharing is skipped until a screenshot exists. After Deleat, the destroyed texture
        // compares equal to null under Unity's object equality, so sharing is skipped again.
        if (tex != null)
        {
            UM_ShareUtility.ShareMedia("Title", "Some text to share", tex);
        }
    }

    public void Deleat()
    {
        if (tex != null)
        {
            // Frees the texture. The field keeps the destroyed reference, which Unity treats as
            // null in the tex checks.
            GameObject.Destroy(tex);
        }

        ShareScreenShotPanelObj.SetActive(false);
        AdsControl.instace.ShowBanner();
    }
    
	public void ShowMoreAppPanel ()
	{
		if (Commondata.IsMouseOveUGUI) {
			return;
		}
        if (AdsControl.instace)
        {
            AdsControl.instace.HideBanner();
        }

		// Reached only after the banner has been hidden, when one exists.
		MoreApp.instance.showMoreAppPanel ();
	}

	public void HideMoreAppPanel()
    {
        if (AdsControl.instace)
        {
            AdsControl.instace.HideBanner();
        }
        MoreApp.instance.closeMoreAppPanel();
	}
}
