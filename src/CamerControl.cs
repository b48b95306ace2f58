/*
 * Shows a device camera feed on a mesh, lets the user switch between front and rear cameras, and
 * turns a screenshot into a photo that can be shared or saved to the gallery. Awake starts the
 * permission coroutine test, which builds both webcam textures and plays the rear one. Update then
 * pushes activeCam onto the mesh every frame. Photo hides the main UI, pauses the feed and starts
 * the capture coroutine, which fills the shared field t and opens the photo panel. Share, Save and
 * Deleat read t, and CloseObjMain or Deleat return to the live feed.
 */
using System;
using System.Collections;
using SA.Common.Pattern;

public class CamerControl : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Both textures are created together in test once permission is granted. Within this class,
	/// activeCam is only ever set to one of them or to null.
	/// </summary>
	private UnityEngine.WebCamTexture frontWebcamTexture;
	private UnityEngine.WebCamTexture rearWebcamTexture;

	private UnityEngine.WebCamDevice[] devices;
	[UnityEngine.HideInInspector]
	public UnityEngine.WebCamTexture activeCam;


	public UnityEngine.MeshRenderer camera_texture;

	public static CamerControl instance;

	public bool info_is_visible = false;
	public UnityEngine.GameObject panel_info;

	public UnityEngine.GameObject ObjMain;
	public UnityEngine.GameObject ObjPhoto;

	public UITexture texture_pothto;
	/// <summary>
	/// Holds the latest screenshot. CloseObjMain and Deleat destroy it, and Share and Save read it.
	/// </summary>
	UnityEngine.Texture2D t;

	private string shareLink = "https://play.google.com/store/apps/details?id=talking.dalvilio.girl";

	void Awake()
	{
		// The handler is removed again in OnDestroy, so a destroyed controller gets no save
		// callbacks.
		SA.Common.Pattern.Singleton<AndroidCamera>.Instance.OnImageSaved += OnAndroidImageSaved;
        // The camera is not ready until this coroutine ends, at least 0.5 s later. Until then
        // activeCam is null, and the methods that touch it check for that.
        StartCoroutine(test());

        ChangeTextureSize();

        instance = this;

		// The PlayerPrefs flag makes the info panel open by itself only on the first launch.
		if (UnityEngine.PlayerPrefs.GetInt ("Is_First_LoadAr", 0) == 0) {
			UnityEngine.PlayerPrefs.SetInt ("Is_First_LoadAr", 1);
			Info ();
		}

    }


	private System.Collections.IEnumerator test()
	{
		yield return new UnityEngine.WaitForSeconds(0.5f);
        // Waits for the user's answer before checking whether webcam access was granted.
        yield return UnityEngine.Application.RequestUserAuthorization(UnityEngine.UserAuthorization.WebCam);
        if (UnityEngine.Application.HasUserAuthorization(UnityEngine.UserAuthorization.WebCam))
        {
			devices = UnityEngine.WebCamTexture.devices;

			string frontCameraName = string.Empty;
			string backCameraName = string.Empty;

			// If several devices face the same way, the last one in the list wins. If no device
			// faces a given way, its name stays empty.
			for (int i = 0; i < devices.Length; i++)
			{
				if (devices[i].isFrontFacing)
				{
					frontCameraName = devices[i].name;
				}

				else
				{
					backCameraName = devices[i].name;
				}
			}

			frontWebcamTexture = new UnityEngine.WebCamTexture(frontCameraName);
			rearWebcamTexture = new UnityEngine.WebCamTexture(backCameraName);
            // Both textures are stopped so that only the one chosen as activeCam is started by
            // PlayCamera.
            frontWebcamTexture.Stop();
            rearWebcamTexture.Stop();
			activeCam = rearWebcamTexture;

            PlayCamera();
        }
	}

	void PlayCamera()
	{
		if (activeCam != null)
		{
			activeCam.Play();
			ChangeTextureSize();
		}
	}

	void PauseCamera()
	{
		if (activeCam != null)
		{
			activeCam.Pause();
		}
	}

	bool HasFrontCamera()
	{
		// In the editor this always returns false, so ExchangeCamera never switches cameras there.
		// It reads frontWebcamTexture, which is safe only because ExchangeCamera first returns
		// when activeCam is null, and test assigns both textures before activeCam.
		if (UnityEngine.Application.isEditor) return false;
		return frontWebcamTexture.deviceName != string.Empty;               // front_Camera_none OR front_Camera_exist
	}

	public void ExchangeCamera()
	{
        

        // Switching is blocked while the info panel is open, just as Photo is.
        if (info_is_visible)
		{
			return;
		}

		if (activeCam == null)
		{
			return;
		}

		if (HasFrontCamera() == false)                                      //// front_Camera None
		{
			return;
		}

		if (activeCam != null)
		{

			// The old device is stopped before the new one plays, so only one camera streams at a
			// time.
			activeCam.Stop();

			if (activeCam == frontWebcamTexture)
			{
				activeCam = rearWebcamTexture;
			}
			else
			{
				activeCam = frontWebcamTexture;
			}

			activeCam.Play();
		
			ChangeTextureSize();
		}
	}

	public void Info()
	{
		// Each call flips the flag, so calling Info twice leaves the panel as it was.
		if (info_is_visible)
		{
			info_is_visible = false;
		}

		else
		{
			info_is_visible = true;
		}

		if (panel_info != null)
		{
			panel_info.SetActive(info_is_visible);
		}
	}

    public void Photo()
    {
        if (info_is_visible)
        {
            return;         
        }

        if (ObjMain != null)
        {
            // ObjMain is hidden before the capture, which runs at least a second later, so it does
            // not appear in the screenshot.
            ObjMain.SetActive(false);
        }

        // SaveImage only starts the coroutine. Pausing the camera right after it freezes the feed,
        // and the screenshot shows that frozen frame.
        SaveImage();
        PauseCamera();
        if (PetTouchControl.instance.is_animation == true)
        {
            PetTouchControl.instance.PauseAnimation();
        }
    }

	void WaitSaveImage()
	{
		if (ObjPhoto != null)
		{
			ObjPhoto.SetActive(true);
		}

		if (t != null)
		{
			texture_pothto.mainTexture = t;
		}
	}

	public void CloseObjMain()
	{
		if (ObjMain != null)
		{
			ObjMain.SetActive(true);
		}

		if (ObjPhoto != null)
		{
			ObjPhoto.SetActive(false);
		}

		if (t != null)
		{
			// Once Unity finishes the destruction at the end of the frame, t compares equal to
			// null. For example, Share after Deleat then does nothing.
			UnityEngine.Object.Destroy(t);
		}

		// Restarts the live feed. PetTouchControl's animation is paused here as well.
		PlayCamera();
		PetTouchControl.instance.PauseAnimation();
    }

	public void Left()
	{
	}

	public void Right()
	{
	}

	public void Deleat()
	{
		if (t != null){

			UnityEngine.Object.Destroy(t);
		}

		CloseObjMain();
	}

	public void Share()
	{
		if (t != null)
		{
			UnityEngine.Debug.LogWarning("share screen shot ...");

			UM_ShareUtility.ShareMedia("Share to Friends", "I found a Cool talking Game,the link is " + shareLink + " ,I Wish play with you.Come join me!", t);
		}
	}

	void ChangeTextureSize()
	{
		if (activeCam != null)
		{
			// Front and rear get opposite z-scale signs and different rotations. If activeCam
			// matches neither texture, the transform is left as it is.
			if (activeCam == frontWebcamTexture)
			{
				if (camera_texture != null)
				{
					camera_texture.transform.localScale = new UnityEngine.Vector3(1, 1, -0.8f);
					camera_texture.transform.rotation = UnityEngine.Quaternion.Euler(0, 90, -90);
				}
			}
			else if (activeCam == rearWebcamTexture)
			{
				if (camera_texture != null)
				{
					camera_texture.transform.localScale = new UnityEngine.Vector3(1, 1, 0.8f);
					camera_texture.transform.rotation = UnityEngine.Quaternion.Euler(0, -90, 90);
				}
			}
		}
	}


	void Update()
	{
		if (camera_texture != null && activeCam != null)
		{
			// Reassigning every frame means a switch made in ExchangeCamera shows on the next
			// frame.
			camera_texture.material.mainTexture = activeCam;
		}
	}

    public void SaveImage()
    {
        StartCoroutine(getTexture2d());
    }

    private System.Collections.IEnumerator getTexture2d()
    {
		// Starts a screen fade before the capture.
		if (UnityEngine.GameObject.Find ("Fade").GetComponent<FadeIn> () != null) {
			
			UnityEngine.GameObject.Find ("Fade").GetComponent<FadeIn>().StartFadeIn (1);
		}

        // The one-second wait lets the fade run. Waiting for the end of the frame lets ReadPixels
        // read a fully rendered frame.
        yield return new UnityEngine.WaitForSeconds (1);
		yield return new UnityEngine.WaitForEndOfFrame();//// WaitForEndOfFrame跳过这帧绘制操作

		// The texture is screen-sized RGB24 with no mipmaps; a 1080x1920 screen gives a 1080x1920
		// texture.
		t = new UnityEngine.Texture2D(UnityEngine.Screen.width, UnityEngine.Screen.height, UnityEngine.TextureFormat.RGB24, false);

		t.ReadPixels(new UnityEngine.Rect(0.0f, 0.0f, UnityEngine.Screen.width, UnityEngine.Screen.height), 0, 0, false);
		// Apply uploads the pixels read into t so that texture_pothto can display them.
		t.Apply();


        // The photo panel opens only after t is filled.
        WaitSaveImage();


    }

	void OnDestroy()
	{
		if (SA.Common.Pattern.Singleton<AndroidCamera>.Instance != null)
		{
			SA.Common.Pattern.Singleton<AndroidCamera>.Instance.OnImageSaved -= OnAndroidImageSaved;
		}

		UnityEngine.MonoBehaviour.print("Script was destroyed");
        if (frontWebcamTexture != null)
		{
			frontWebcamTexture.Stop();
			frontWebcamTexture = null;
		}

		if (rearWebcamTexture != null)
		{
			rearWebcamTexture.Stop();
			rearWebcamTexture = null;
		}

		activeCam = null;
	}

	public void Save()//保存图片
	{
		// Only Android and iPhone have a save path, so on any other platform this call does
		// nothing.
		SaveImageToGalalry(t);
	}



	public void SaveImageToGalalry(UnityEngine.Texture2D image)
	{
		switch (UnityEngine.Application.platform)
		{
			case UnityEngine.RuntimePlatform.Android:
				SA.Common.Pattern.Singleton<AndroidCamera>.Instance.SaveImageToGallery(image, "Screenshot");
				break;

			case UnityEngine.RuntimePlatform.IPhonePlayer:
				SA.Common.Pattern.Singleton<IOSCamera>.Instance.SaveTextureToCameraRoll(image);
				break;
		}
	}

	private void OnAndroidImageSaved(GallerySaveResult res)
	{
		// Wraps the Android plugin result so that OnImageSaved handles a single result type.
		UM_ImageSaveResult result = new UM_ImageSaveResult(res.imagePath, res.IsSucceeded);
		OnImageSaved(result);
	}

	private void OnImageSaved(UM_ImageSaveResult result)
	{
		// Shows the saved path on success and a failure message otherwise. The Ok action does
		// nothing except close the popup.
		if (result.IsSucceeded)
		{
			MNPopup popup = new MNPopup("Image Saved", result.imagePath);
			popup.AddAction("Ok", () => { });
			popup.Show();

		}
		else
		{
			MNPopup popup = new MNPopup("Failed", "Image Save Failed");
			popup.AddAction("Ok", () => { });
			popup.Show();
		}
	}
}
