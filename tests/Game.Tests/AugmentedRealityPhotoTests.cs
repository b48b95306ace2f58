/*
 * Drives the AR photo scene through GameTest's simulated engine. Ar loads AR_Scene, builds the
 * camera, fade, pet and AR controls by hand, and lets CamerControl and PetTouchControl wake
 * together. The tests then call the controls' button methods, or feed touches through Finger, and
 * check the camera feed, the photo panels, the pet's transform and its playing clip. Each test
 * calls Ar first, because cam, touch and pet are fields that only Ar sets; a second Ar call
 * replaces them with a fresh scene. Most tests end by asserting that no exception was recorded.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class AugmentedRealityPhotoTests : GameTest
	{
		/// <summary>
		/// Reassigned by every Ar call, so a test that calls Ar twice reads the second scene's
		/// controls after the second call.
		/// </summary>
		CamerControl cam;
		PetTouchControl touch;
		GLAniController pet;

		// The AR scene: "Fade", the pet, and CamerControl + PetTouchControl wired before they wake.
		void Ar(int? firstLoad = 1, bool frontCamera = true)
		{
			// A null firstLoad leaves the stored flag as it is. The first-visit test relies on
			// this to see the value 1 that the previous scene wrote back.
			if (firstLoad.HasValue) PlayerPrefs.SetInt("Is_First_LoadAr", firstLoad.Value);
			DAL.DALPetInfo.SetMoving(false);
			// With frontCamera false only the rear device exists, which lets the exchange test
			// check that ExchangeCamera then stays on the rear feed.
			WebCamTexture.devices = frontCamera
				? new[] { new WebCamDevice("Back", false), new WebCamDevice("Front", true) }
				: new[] { new WebCamDevice("Back", false) };
			SceneManager.LoadScene("AR_Scene");
			Step();
			// Created after the Step that loads the scene, together with every other object below.
			var main = new GameObject("Main Camera") { tag = "MainCamera" };
			main.transform.position = new Vector3(0, 0, -10);
			main.AddComponent<Camera>();
			// AutoDestroy is off so the fade object stays alive; the photo test finds it by name
			// and watches Done go true, then false again after Photo.
			Add<FadeIn>("Fade").AutoDestroy = false;
			pet = Add<GLAniController>("Girl");

			// The holder stays inactive while the fields are assigned. SetActive(true) then wakes
			// both components with every reference already set.
			var ui = new GameObject("AR");
			ui.SetActive(false);
			cam = ui.AddComponent<CamerControl>();
			cam.camera_texture = Add<MeshRenderer>("CameraTexture");
			cam.panel_info = new GameObject("PanelInfo");
			cam.panel_info.SetActive(false);
			cam.ObjMain = new GameObject("ObjMain");
			cam.ObjPhoto = new GameObject("ObjPhoto");
			cam.ObjPhoto.SetActive(false);
			cam.texture_pothto = Add<UITexture>("PhotoTexture");
			touch = ui.AddComponent<PetTouchControl>();
			touch.Obj_pet = pet.gameObject;
			touch.button_pause = Add<UIButton>("ButtonPause");
			ui.SetActive(true);
			// Twenty frames let the controls start the rear feed before any test acts.
			Step(20);
		}

		/// <summary>
		/// Sets one touch for the next frame. When hit is given, it also queues a physics hit at
		/// the collider's own position so the game's raycast reports it. Then it steps exactly one
		/// frame.
		/// </summary>
		static void Finger(TouchPhase phase, Vector2 at, Collider hit = null)
		{
			Input.SetTouches(new Touch { phase = phase, position = at });
			if (hit != null) Physics.QueueHit(hit, hit.transform.position);
			Step();
		}

		/// <summary>
		/// A TouchSpot marks a body part the finger can drag her by. A plain collider such as
		/// "Table" makes a drag turn her instead.
		/// </summary>
		static Collider Body(string name, bool spot)
		{
			var go = new GameObject(name);
			var c = go.AddComponent<BoxCollider>();
			if (spot) go.AddComponent<TouchSpot>();
			return c;
		}

		/// <summary>
		/// The clip the pet's Animation reports as playing; null when nothing plays, as the pause
		/// test expects.
		/// </summary>
		string Clip() => pet.GetComponent<Animation>().playingClip;

		// The photo: taking, saving, sharing and deleting it
		[Fact]
		public void ThePhotoIsTakenSavedSharedAndDeleted()
		{
			Ar();
			var rear = cam.activeCam;
			Assert.Equal("Back", rear.deviceName);
			Assert.True(rear.isPlaying);
			Assert.Same(rear, cam.camera_texture.material.mainTexture);
			// The rear feed has a positive z scale of 0.8; the exchange test expects -0.8 once the
			// front camera is on.
			Assert.Equal(0.8f, cam.camera_texture.transform.localScale.z, 3);
			var fade = GameObject.Find("Fade").GetComponent<FadeIn>();
			// Seventy frames are enough for the fade-in to finish. Photo starts it again, so Done
			// is false right after.
			Step(70);
			Assert.True(fade.Done);

			cam.Photo();
			Step();
			Assert.False(cam.ObjMain.activeSelf);
			Assert.False(fade.Done);
			Assert.False(rear.isPlaying);
			Assert.False(touch.is_animation);
			Assert.Equal("bofang", touch.button_pause.normalSprite);
			// The photo panel appears 31 frames later, and its captured texture is as wide as the
			// screen.
			Step(31);
			Assert.True(cam.ObjPhoto.activeSelf);
			var photo = (Texture2D)cam.texture_pothto.mainTexture;
			Assert.Equal(Screen.width, photo.width);

			// Save chooses its path by platform. On Android it writes through AndroidCamera and
			// shows an "Image Saved" popup whose message is the saved path.
			Application.platform = RuntimePlatform.Android;
			cam.Save();
			string saved = SA.Common.Pattern.Singleton<AndroidCamera>.Instance.LastSavedPath;
			Assert.True(File.Exists(saved));
			Assert.Equal("Image Saved", MNPopup.Last.title);
			Assert.Equal(saved, MNPopup.Last.message);
			Assert.True(MNPopup.Last.Press("Ok"));

			// The counter is read first so the assertion counts only this Share call.
			int shares = UM_ShareUtility.ShareCount;
			cam.Share();
			Assert.Equal(shares + 1, UM_ShareUtility.ShareCount);
			Assert.Same(photo, UM_ShareUtility.LastTexture);

			// Deleat undoes Photo. The main panel returns, the photo texture is destroyed (Unity's
			// == null is true for a destroyed object), the rear feed and the pet animation resume,
			// and the pause sprite is "zanting" again.
			cam.Deleat();
			Step();
			Assert.True(cam.ObjMain.activeSelf);
			Assert.False(cam.ObjPhoto.activeSelf);
			Assert.True(photo == null);
			Assert.True(rear.isPlaying);
			Assert.True(touch.is_animation);
			Assert.Equal("zanting", touch.button_pause.normalSprite);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void ExchangeCameraSwapsToTheFrontOnlyWhenThereIsOne()
		{
			Ar();
			var rear = cam.activeCam;
			cam.ExchangeCamera();
			Assert.Equal("Front", cam.activeCam.deviceName);
			Assert.True(cam.activeCam.isPlaying);
			Assert.False(rear.isPlaying);
			Assert.Equal(-0.8f, cam.camera_texture.transform.localScale.z, 3);
			Step();
			Assert.Same(cam.activeCam, cam.camera_texture.material.mainTexture);
			// A second exchange goes back to the same rear texture object, not a new one.
			cam.ExchangeCamera();
			Assert.Same(rear, cam.activeCam);

			// A fresh scene with one device: exchanging finds nothing to switch to, and the rear
			// feed keeps playing.
			Ar(frontCamera: false);
			rear = cam.activeCam;
			cam.ExchangeCamera();
			Assert.Same(rear, cam.activeCam);
			Assert.True(rear.isPlaying);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void TheFirstVisitShowsTheInfoPanelWhichBlocksTheButtons()
		{
			// A flag of 0 marks the first visit, so the info panel opens and the flag is written
			// back as 1.
			Ar(firstLoad: 0);
			Assert.True(cam.panel_info.activeSelf);
			Assert.Equal(1, PlayerPrefs.GetInt("Is_First_LoadAr"));
			pet.transform.position = new Vector3(1, 1, 1);

			// While the panel is open each of these calls is ignored; 40 frames later camera,
			// panels, position and animation are all unchanged.
			cam.ExchangeCamera();
			cam.Photo();
			touch.ResetPOsition();
			touch.PauseAnimation();
			Step(40);
			Assert.Equal("Back", cam.activeCam.deviceName);
			Assert.True(cam.ObjMain.activeSelf);
			Assert.False(cam.ObjPhoto.activeSelf);
			Assert.Equal(new Vector3(1, 1, 1), pet.transform.position);
			Assert.True(touch.is_animation);

			// Once Info closes the panel, ResetPOsition works and puts her at (0,-3,-5) with scale
			// 4.
			cam.Info();
			Assert.False(cam.panel_info.activeSelf);
			touch.ResetPOsition();
			Assert.Equal(new Vector3(0, -3, -5), pet.transform.position);
			Assert.Equal(new Vector3(4, 4, 4), pet.transform.localScale);

			Ar(firstLoad: null);
			Assert.False(cam.panel_info.activeSelf);
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData(RuntimePlatform.IPhonePlayer)]
		[InlineData(RuntimePlatform.WindowsPlayer)]
		public void SaveElsewhereThanAndroidShowsNoPopup(RuntimePlatform platform)
		{
			// By 35 frames after Photo the photo is ready to save.
			Ar();
			cam.Photo();
			Step(35);
			Application.platform = platform;

			cam.Save();

			// Only iOS writes a file through IOSCamera. On Windows LastSavedPath can be null,
			// hence the "" fallback. Neither platform raises a popup.
			bool ios = platform == RuntimePlatform.IPhonePlayer;
			Assert.Equal(ios, File.Exists(SA.Common.Pattern.Singleton<IOSCamera>.Instance.LastSavedPath ?? ""));
			Assert.Null(MNPopup.Last);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void WithoutAPhotoSaveFailsAndShareDoesNothing()
		{
			// Photo is never called, so there is no texture: Save on Android pops up "Failed" and
			// Share leaves the count unchanged.
			Ar();
			Application.platform = RuntimePlatform.Android;
			int shares = UM_ShareUtility.ShareCount;

			cam.Save();
			cam.Share();

			Assert.Equal("Failed", MNPopup.Last.title);
			Assert.Equal(shares, UM_ShareUtility.ShareCount);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void OneFingerDragsHerByASpotOrTurnsHerAndATapMakesHerReact()
		{
			Ar();
			var spot = Body("HS_body", true);
			var floor = Body("Table", false);
			Step();

			// Touching a spot plays one of the two touch_body clips. The 200 px drag to the right
			// leaves her at x = 1.
			Finger(TouchPhase.Began, new Vector2(100, 100), spot);
			Assert.Contains(Clip(), new[] { "touch_body_00", "touch_body_01" });
			Finger(TouchPhase.Moved, new Vector2(300, 100));
			Assert.Equal(1f, pet.transform.position.x, 3);
			Finger(TouchPhase.Ended, new Vector2(300, 100));

			// On a plain collider a 100 px drag turns her to a yaw of 310 and leaves x at 1.
			Finger(TouchPhase.Began, new Vector2(100, 100), floor);
			Finger(TouchPhase.Moved, new Vector2(200, 100));
			Assert.Equal(310f, pet.transform.rotation.eulerAngles.y, 1);
			Assert.Equal(1f, pet.transform.position.x, 3);
			Finger(TouchPhase.Ended, new Vector2(200, 100));

			// With the clip stopped, a tap that begins on the floor and ends on the spot still
			// plays a reaction; the spot under the lifted finger decides it.
			pet.GetComponent<Animation>().Stop();
			Finger(TouchPhase.Began, new Vector2(50, 50), floor);
			Finger(TouchPhase.Ended, new Vector2(50, 50), spot);
			Assert.Contains(Clip(), new[] { "touch_body_00", "touch_body_01" });
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void EachTapOnASpotMakesHerReactOnce()
		{
			Ar();
			var spot = Body("HS_body", true);
			Step();
			string Tap() { Finger(TouchPhase.Began, Vector2.zero, spot); Finger(TouchPhase.Ended, Vector2.zero, spot); return Clip(); }
			// Of her two reactions, a click always plays the one not playing.
			Assert.NotEqual(Tap(), Tap());
		}

		[Fact]
		public void TwoFingersZoomWithinTheirLimits()
		{
			Ar();
			// Pinch puts two moving touches 2·apart px apart. From scale 1, the first pinch of 20
			// px gives 1 + 1/30 ≈ 1.0333.
			float Scale() => pet.transform.localScale.x;
			void Pinch(float apart)
			{
				Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(100 - apart, 100) },
					new Touch { phase = TouchPhase.Moved, position = new Vector2(100 + apart, 100) });
				Step();
			}

			Pinch(10);
			Assert.Equal(1f + 1f / 30f, Scale(), 4);
			// Sixty widening pinches, 40 to 158 px apart, drive the scale to its upper limit. A
			// wider pinch then leaves it unchanged, and a narrower one shrinks it.
			for (int i = 0; i < 60; i++) Pinch(20 + i);
			float max = Scale();
			Pinch(100);
			Assert.Equal(max, Scale());
			Pinch(50);
			Assert.True(Scale() < max);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void PausedSheHoldsStillAndPlayingSheKeepsHerArIdle()
		{
			Ar();
			Assert.StartsWith("idle_", Clip());

			// PauseAnimation toggles. The first call stops every clip and keeps them stopped for
			// 100 frames; the second plays an idle_ clip again and shows "zanting".
			touch.PauseAnimation();
			Assert.Null(Clip());
			Step(100);
			Assert.Null(Clip());

			touch.PauseAnimation();
			Step();
			Assert.StartsWith("idle_", Clip());
			Assert.Equal("zanting", touch.button_pause.normalSprite);
			Assert.Empty(Exceptions);
		}
	}
}
