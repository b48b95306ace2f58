/*
 * Checks the pet's status model, the room HUD, scene navigation, the level-up flow and coin
 * earning against the test engine loop. The constructor adds an InitController so tables and saves
 * are loaded, then snapshots the five statuses, the sound flag, the pet name and the current
 * scene. Dispose writes that snapshot back. SetProgress rewrites the "pe" save, keeping its first
 * original copy in savedExp so Dispose can restore it. Helpers build each HUD or scene from bare
 * components with Add and wire their fields. Tests then step frames and assert statuses, labels,
 * ads, notifications and the active scene.
 */
using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using DAL;
using I2.Loc;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using St = StatusController.EnumStatus;

namespace Game.Tests
{
	// Status over time, the room HUD, scene navigation, level-up with rewards, coins.
	public class PetStatusTests : GameTest
	{
		/// <summary>
		/// The order matches Set's parameters and the indices of savedStatus.
		/// </summary>
		static readonly string[] Ids = { "S_sleep", "S_hunger", "S_happy", "S_clean", "S_beauty" };
		/// <summary>
		/// The pet's experience save, which SetProgress edits and Dispose restores.
		/// </summary>
		static readonly string PeFile = DB.PlatformHelper.PersistenceDataPath() + "/pe";
		readonly float[] savedStatus;
		readonly bool savedSound;
		readonly string savedName, savedScene;
		/// <summary>
		/// Null until SetProgress first runs; a non-null value tells Dispose to restore the save.
		/// </summary>
		LitJson.JsonData savedExp;

		public PetStatusTests()
		{
			// The start's InitController loads every table and save once, before any room runs.
			Add<InitController>("InitController");
			// Normalized values are saved, so Dispose can restore them with
			// DebugSetNormalizedValue.
			savedStatus = Ids.Select(id => S(id).GetNormalizedValue()).ToArray();
			savedSound = DALPetInfo.UseSound;
			savedName = DALPetInfo.PetName;
			savedScene = DALPetInfo.GetCurrentSence();
		}

		public override void Dispose()
		{
			for (int i = 0; i < Ids.Length; i++) S(Ids[i]).DebugSetNormalizedValue(savedStatus[i]);
			DALPetInfo.SetSleeping(false);
			DALPetInfo.UseSound = savedSound;
			UplevelController.NewLevelUp = false;
			// Each value is written only if it changed. The scene restore also calls GameQuit,
			// which the navigation test shows is what makes the current scene survive a reload.
			if (DALPetInfo.PetName != savedName) DALPetInfo.SetPetName(savedName);
			if (DALPetInfo.GetCurrentSence() != savedScene) { DALPetInfo.SetCurrentSence(savedScene); DALPetInfo.GameQuit(); }
			// The original save is written back and reloaded so later tests see the original level
			// and experience.
			if (savedExp != null) { DB.DBJsonStorage.SaveConfig(PeFile, savedExp); DALPetExp.ReLoad(); }
			base.Dispose();
		}

		static DALPetStatus S(string id) => DALPetStatus.GetObjById(id);

		/// <summary>
		/// Percentages become normalized values, e.g. Set(90, 50, 80) stores sleep 0.9, hunger 0.5
		/// and happy 0.8, with clean 0.7 and beauty 0.5 by default.
		/// </summary>
		static void Set(float sleep, float hunger, float happy, float clean = 70, float beauty = 50)
		{
			float[] v = { sleep, hunger, happy, clean, beauty };
			for (int i = 0; i < Ids.Length; i++) S(Ids[i]).DebugSetNormalizedValue(v[i] / 100f);
		}

		// Level, experience and a zero accelerator written to the pet's "pe" save, then reloaded.
		void SetProgress(int level, float exp)
		{
			DALPetExp.Load();
			// ?? keeps only the first snapshot, so a second SetProgress in the same test cannot
			// replace the original with already edited data.
			savedExp = savedExp ?? DB.DBJsonStorage.LoadConfig(PeFile);
			var jo = DB.DBJsonStorage.LoadConfig(PeFile);
			// Experience is cast to double for JsonData, and the accelerator is cleared so no
			// multiplier changes the experience the tests expect.
			jo["currentLevel"] = level; jo["expOfLevel"] = (double)exp; jo["expAccelerator"] = 0;
			DB.DBJsonStorage.SaveConfig(PeFile, jo);
			DALPetExp.ReLoad();
		}

		static StatusController StartStatusController(DateTime lastQuit)
		{
			// The quit time decides how much elapsed time the controller applies when it starts.
			DALPetInfo.SetFirstTimePlayFalse();
			DALPetInfo.LastGameQuitTime = lastQuit;
			Add<ItemUpgradeController>("ItemUpgradeController");   // alive beside it in the game
			return Add<StatusController>("StatusController");
		}

		// ---- 1. Status over time ----

		[Fact]
		public void StatusController_CatchesUpTheHourSinceQuit_AndTheSleepingPetWakes()
		{
			Set(sleep: 90, hunger: 50, happy: 80);
			DALPetInfo.SetSleeping(true);
			var sc = StartStatusController(DateTime.Now.AddMinutes(-60));
			Step(13);
			EngineLoop.RegisterScene("BedRoom_Scene", () => Add<StatusController>("StatusController"));
			SceneManager.LoadScene("BedRoom_Scene");
			Step(2);   // loads on frame 14; the room's copy, destroyed in its Awake, gets no update on frame 15
			Assert.Equal(26f, S("S_hunger").GetValue(), 1);   // 50 - 0.4/min * 60
			Assert.Equal(62f, S("S_happy").GetValue(), 1);    // 80 - 0.3/min * 60
			Assert.True(S("S_sleep").IsFullValue() && !DALPetInfo.IsSleeping());
			// Hunger 26 is below the alert level, so the controller wants to eat.
			Assert.Equal(St.WANTEAT, sc._CurrentStatus);
			// The first controller survives the room load and stays the singleton.
			Assert.True(sc != null && StatusController.GetSingleton() == sc);
			Assert.Empty(Exceptions);
		}

		/// <summary>
		/// A need counts below 30. Hunger is checked first, then sleep unless the pet is asleep,
		/// then happiness. Row 3 shows that sleeping skips WANTSLEEP.
		/// </summary>
		[Theory]
		[InlineData(20, 20, 20, false, St.WANTEAT)]
		[InlineData(50, 20, 20, false, St.WANTSLEEP)]
		[InlineData(50, 20, 20, true, St.NOTHAPPY)]
		[InlineData(50, 50, 20, false, St.NOTHAPPY)]
		[InlineData(50, 50, 50, false, St.DEFAULT)]
		public void CurrentStatus_FollowsTheOrderOfNeeds(float hunger, float sleep, float happy, bool sleeping, St expected)
		{
			// Parameters arrive as hunger, sleep, happy, but Set takes sleep first, so they are
			// reordered here.
			Set(sleep, hunger, happy);
			DALPetInfo.SetSleeping(sleeping);
			var sc = StartStatusController(DateTime.Now.AddHours(1));   // a future quit applies no time
			Step(15);
			Assert.Equal(expected, sc._CurrentStatus);
			// Hunger is unchanged, which shows that the future quit time applied no decay.
			Assert.Equal(hunger, S("S_hunger").GetValue(), 1);
		}

		/// <summary>
		/// Expected delay is minutes × 60 plus one, e.g. 75 × 60 + 1 = 4501, checked within a
		/// one-second window; any earlier alert is raised to 600 s.
		/// </summary>
		[Theory]
		[InlineData(60, 80, 70, "Wanteat", 4501)]   // (60-30)/0.4 = 75 min to the first alert
		[InlineData(60, 40, 70, "Wantsleep", 1201)] // (40-30)/0.5 = 20 min
		[InlineData(60, 80, 35, "Nothappy", 1001)]  // (35-30)/0.3 = 16.7 min
		[InlineData(60, 80, 31, "Nothappy", 600)]   // 3.3 min: never sooner than 10 min
		[InlineData(20, 80, 70, "Wanteat", 600)]    // already hungry
		public void Pause_SchedulesTheNextNeed_AndResumeCancelsIt(float hunger, float sleep, float happy, string term, int seconds)
		{
			Set(sleep, hunger, happy);
			StartStatusController(DateTime.Now.AddHours(1));
			Step();
			EngineLoop.SendApplicationPause(true);
			// Index 0 is the need notification; any upgrade notifications follow it.
			var n = NotificationManager.Scheduled[0];
			Assert.Equal(LocalizationManager.GetTermTranslation(term), n.Message);
			Assert.InRange(n.Delay.TotalSeconds, seconds - 1, seconds);
			// Pausing stamps the quit time, and resuming clears the schedule and stamps the start
			// time.
			Assert.InRange((DateTime.Now - DALPetInfo.LastGameQuitTime).TotalSeconds, 0, 5);
			EngineLoop.SendApplicationPause(false);
			Assert.Empty(NotificationManager.Scheduled);
			Assert.InRange((DateTime.Now - DALPetInfo.GameStartTime).TotalSeconds, 0, 5);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Pause_AlsoSchedulesEachUpgradingItem()
		{
			StartStatusController(DateTime.Now.AddHours(1));
			Step();
			Assert.True(ItemUpgradeController.AddUpgradingItem("lamp_03", 120));
			EngineLoop.SendApplicationPause(true);
			// Index 1, after the need notification at index 0. Its delay is exactly the 120 s
			// passed to AddUpgradingItem.
			var n = NotificationManager.Scheduled[1];
			Assert.Equal(DALPetItem.GetObjById("lamp_03").GetItemName() + " " + LocalizationManager.GetTermTranslation("Upgraded"), n.Message);
			Assert.Equal(120, n.Delay.TotalSeconds);
		}

		// ---- 2. Room HUD ----

		static UIProgressBar Bar(string name, out UISprite bg)
		{
			var bar = Add<UIProgressBar>(name);
			bar.gameObject.AddComponent<UISprite>();
			bg = Add<UISprite>(name + "Bg");
			return bar;
		}

		/// <summary>
		/// Starts inactive, so an activeSelf check shows which tip the HUD opened.
		/// </summary>
		static GameObject Panel(string name)
		{
			var go = Add<UISprite>(name).gameObject;
			go.AddComponent<TweenScale>(); go.AddComponent<TweenAlpha>(); go.SetActive(false);
			return go;
		}

		/// <summary>
		/// AdsControl, the tip box and MoreApp are built before the HUD, so they already exist when
		/// the HUD starts.
		/// </summary>
		static UIStatusController BuildHud()
		{
			Add<AdsControl>("AdsControl")._buttonads = Add<BoxCollider>("ButtonAds").gameObject;
			var tip = Add<TipBombBoxScirpt>("TipBombBox");
			tip._panel_obj_calen = Panel("Clean"); tip._panel_obj_beau = Panel("Beauty");
			tip._panel_obj_sleep = Panel("Sleep"); tip._panel_obj_eat = Panel("Eat");
			// Registered so that the Resources.Load call below returns this built item.
			EngineLoop.RegisterPrefab("MoreAppItem", () =>
			{
				var it = Add<ListItem>("Item"); var go = it.gameObject;
				it.icon = go.AddComponent<UI2DSprite>(); it.appLabel = go.AddComponent<UILabel>(); it.installbutton = go;
				return go;
			});
			var more = Add<MoreApp>("MoreAppPanel");
			more.loadpath = "moreapps"; more.listview = Add<UIGrid>("List");
			more.itemPrefab = Resources.Load<GameObject>("MoreAppItem");

			var h = Add<UIStatusController>("HUD");
			h.P_EntertainmentDegree = Bar("Happy", out h.P_EntertainmentDegreeBg);
			h.P_EatingDegree = Bar("Eat", out h.P_EatingDegreeBg);
			h.P_ShowerDegree = Bar("Shower", out h.P_ShowerDegreeBg);
			h.P_SleepDegree = Bar("Sleep", out h.P_SleepDegreeBg);
			h.p_BeaytyDegree = Bar("Beauty", out h.p_BeaytyDegreeBg);
			h.L_CoinsCount = Add<UILabel>("Coins"); h.L_Level = Add<UILabel>("Level"); h.L_ExpAcc = Add<UILabel>("Acc");
			h.S_ExperienceDegree = Add<UISprite>("Exp"); h.S_AudioControlSprite = Add<UISprite>("Audio");
			h.ShareScreenShotPanelObj = new GameObject("SharePanel"); h.ShareScreenShotPanelObj.SetActive(false);
			h.screenShotTexture = Add<UITexture>("Shot");
			// Two status buttons and labels; the selected-scene sprite is parented to button 0.
			for (int i = 0; i < 2; i++)
			{
				h.S_Buttons.Add(Add<UIButton>("StatusButton" + i));
				h.S_Labels.Add(Add<UILabel>("StatusLabel" + i));
			}
			h.S_SelectedSceneButton = Add<UISprite>("Selected");
			h.S_SelectedSceneButton.transform.parent = h.S_Buttons[0].transform;
			return h;
		}

		[Fact]
		public void Hud_BarsFollowTheStatuses_EachBarItsOwnNeed_AndAnAlertOpensItsTip()
		{
			Set(sleep: 80, hunger: 60, happy: 70, clean: 80, beauty: 20);
			var h = BuildHud();
			Step(2);
			// Bars take the normalized status. Depth is 5 for a normal bar and 3 for a bar under
			// the alert level, such as beauty at 20.
			Assert.Equal(0.8f, h.P_ShowerDegree.value, 3);
			Assert.Equal(0.2f, h.p_BeaytyDegree.value, 3);
			Assert.Equal(0.22f, h.p_BeaytyDegreeBg.fillAmount, 3);
			Assert.Equal(5, h.P_ShowerDegree.GetComponent<UISprite>().depth);
			Assert.Equal(3, h.p_BeaytyDegree.GetComponent<UISprite>().depth);
			Assert.True(TipBombBoxScirpt.instace._panel_obj_beau.activeSelf);
			Assert.Equal(DALPetExp.GetCurrentLevel().ToString(), h.L_Level.text);

			// Hunger dropping to 10 turns the eat bar to alert depth and opens the eat tip while
			// closing the beauty tip.
			S("S_hunger").DebugSetNormalizedValue(0.1f);
			Step();
			Assert.Equal(0.1f, h.P_EatingDegree.value, 3);
			Assert.Equal(3, h.P_EatingDegree.GetComponent<UISprite>().depth);
			Assert.True(TipBombBoxScirpt.instace._panel_obj_eat.activeSelf);
			Assert.False(TipBombBoxScirpt.instace._panel_obj_beau.activeSelf);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Hud_PressShowsTheLabel_AndTheSoundButtonToggles()
		{
			var h = BuildHud();
			var fade = h.S_Labels[1].gameObject.AddComponent<TweenAlpha>();
			// Label 1 starts invisible with a disabled fade-in, so alpha 1 after the press shows
			// that the press ran the tween.
			fade.from = 0; fade.to = 1; fade.enabled = false; h.S_Labels[1].alpha = 0;
			Step();
			h.S_Buttons[1].SendMessage("OnPress", true);
			Step(40);
			Assert.Equal(1f, h.S_Labels[1].alpha);
			bool sound = DALPetInfo.UseSound;
			h.AudioControlButtonClick();
			Assert.Equal(!sound, DALPetInfo.UseSound);
			// The sprite shows the new state: Ban-Saloon when sound was on and is now off.
			Assert.Equal(sound ? "Ban-Saloon" : "Voice-Saloon", h.S_AudioControlSprite.spriteName);
		}

		[Fact]
		public void Hud_ScreenshotAndMoreAppPanels_HideTheBannerWhileOpen()
		{
			// Set before BuildHud, so the components see the Android platform when they start.
			Application.platform = RuntimePlatform.Android;
			var h = BuildHud();
			Step(2);
			// The newest banner, the one opened for this HUD.
			var banner = GoogleMobileAd.Banners.Last();
			Assert.True(banner.IsOnScreen);
			h.ShareScreenShot();
			Step();
			Assert.True(h.ShareScreenShotPanelObj.activeSelf && !banner.IsOnScreen);
			h.Save();
			Assert.True(File.Exists(AndroidCamera.Instance.LastSavedPath));
			Assert.Equal("Image Saved", MNPopup.Last.title);
			h.ShareButtonClick();
			Assert.Same(h.screenShotTexture.mainTexture, UM_ShareUtility.LastTexture);
			h.Deleat();
			// Closing the share panel brings the banner back, and the more-app panel then does the
			// same.
			Assert.True(!h.ShareScreenShotPanelObj.activeSelf && banner.IsOnScreen);

			h.ShowMoreAppPanel();
			Step(20);
			Assert.True(MoreApp.instance.IsShow && !banner.IsOnScreen);
			Assert.Equal(Vector3.zero, MoreApp.instance.transform.localPosition);
			h.HideMoreAppPanel();
			Step(20);
			Assert.True(!MoreApp.instance.IsShow && banner.IsOnScreen);
			// Shown, the panel sits at the origin; hidden, it slides to y = -1400.
			Assert.Equal(-1400f, MoreApp.instance.transform.localPosition.y, 1);
			Assert.Empty(Exceptions);
		}

		// ---- 3. Scene navigation ----

		static SceneChangerBehaviourScript Button(string hotspot, string scene = null, bool back = false)
		{
			var b = Add<SceneChangerBehaviourScript>("SceneButton");
			// A null hotspot turns off hotspot mode, leaving the scene name or back flag in
			// charge.
			b._IsBack = back; b._IsHotSpot = hotspot != null; b._HotSpotName = hotspot; b._SceneName = scene;
			return b;
		}

		static string Active() => SceneManager.GetActiveScene().name;

		[Fact]
		public void SceneButtons_GoByHotspotNameAndBack_AndTheNextStartResumesInTheRoomLeft()
		{
			// The bedroom's SaveGameInfor records BedRoom_Scene as the current scene, which the
			// next assertions check.
			EngineLoop.RegisterScene("BedRoom_Scene", () => Add<SaveGameInfor>("SaveGameInfor"));
			SceneManager.LoadScene("LivingRoom_Scene");
			Step();
			Button("hs_bedroom").ClickMethod();
			Step(2);
			Assert.Equal("BedRoom_Scene", Active());
			Assert.Equal("BedRoom_Scene", DALPetInfo.GetCurrentSence());
			Button(null, back: true).BackClickMethod();
			Step();
			Assert.Equal("LivingRoom_Scene", Active());

			// GameQuit then ReLoad stand for quitting and relaunching, after which Boot resumes in
			// the room left.
			DALPetInfo.GameQuit();
			DALPetInfo.ReLoad();
			Assert.Equal("BedRoom_Scene", Boot());
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData("hs_bedroom", true)]
		[InlineData("hs_livingroom", false)]  // already there
		[InlineData("hs_none", false)]        // mapped to ""
		[InlineData("hs_unknown", false)]
		public void HotspotClick_ChangesSceneOnlyToAnotherKnownScene(string hotspot, bool changes)
		{
			SceneManager.LoadScene("LivingRoom_Scene");
			Step();
			// Click reports whether a scene change happened.
			Assert.Equal(changes, Button(hotspot).Click());
			Step();
			Assert.Equal(changes ? "BedRoom_Scene" : "LivingRoom_Scene", Active());
		}

		[Fact]
		public void History_KeepsTheLastFiveScenesLeft()
		{
			while (!SceneChangerBehaviourScript.IsSceneHistroyEmpty()) SceneChangerBehaviourScript.Back();
			SceneManager.LoadScene("Start_Scene");
			Step();
			// The six changes leave Start_Scene, Room0, … Room4. Only the last five are kept, so
			// Back returns Room4 down to Room0 and then fails.
			for (int i = 0; i < 6; i++) { SceneChangerBehaviourScript.GotoScene("Room" + i, true); Step(); }
			for (int i = 4; i >= 0; i--)
			{
				Assert.True(SceneChangerBehaviourScript.Back());
				Step();
				Assert.Equal("Room" + i, Active());
			}
			Assert.False(SceneChangerBehaviourScript.Back());
		}

		[Theory]
		[InlineData("DanceBackMethod")]
		[InlineData("ClickMainSceneMethod")]
		public void EveryFourthSceneChange_OffersAReadyAd_AndStillChangesScene(string method)
		{
			// Both counters are cleared so the fourth change in this loop is the one that shows
			// the ad.
			Commondata.vedio_count = 0;
			Commondata.downbuttonAds_count = 0;
			Advertisement.SetReady("video", ShowResult.Finished);
			for (int i = 1; i <= 4; i++)
			{
				Button(null, "Room" + i).SendMessage(method);
				Step();
				Assert.Equal("Room" + i, Active());
				Assert.Equal(i == 4 ? 1 : 0, Advertisement.Shown.Count);
			}
		}

		// ---- 4. Level up with rewards ----

		static void RegisterLevelUpScenes()
		{
			// Three unlock items sit under a grid in a scroll view, each with a gift child and a
			// label. The Person tween calls TweenMoveEnd when it finishes, which leads on to the
			// rewards scene.
			EngineLoop.RegisterScene("LevelUp_Scene", () =>
			{
				var view = Add<UIPanel>("Scroll View");
				var c = Add<LevelUp_UIController>("Grid");
				c.transform.parent = view.transform; c.gameObject.AddComponent<UICenterOnChild>();
				for (int i = 1; i <= 3; i++)
				{
					var item = Add<UIButton>("LevelupunlockItems - " + i);
					item.gameObject.AddComponent<UISprite>();
					item.transform.parent = c.transform; item.transform.localPosition = new Vector3(i, 0, 0);
					new GameObject("gift - Sprite").transform.parent = item.transform;
					Add<UILabel>("Label").transform.parent = item.transform;
				}
				c.min_label = Add<UILabel>("MinLabel");
				c._upgrade_spund = new GameObject("UpgradeSound"); c._upgrade_spund.SetActive(false);
				var walk = Add<TweenPosition>("Person");
				walk.transform.parent = c.transform; walk.enabled = false;
				EventDelegate.Add(walk.onFinished, c.TweenMoveEnd);
				c.PersonMove = walk.gameObject;
			});
			EngineLoop.RegisterScene("Scene_LevelUpRewards", () =>
			{
				var r = Add<LevelUpRewards_UIController>("Rewards");
				r.L_Level = Add<UILabel>("RewardLevel");
				r.L_GiveCoins = Add<UILabel>("RewardCoins");
			});
		}

		static UILabel Label(string name) => GameObject.Find(name).GetComponent<UILabel>();

		[Fact]
		public void StatusGains_LevelThePetUp_WalkToTheRewards_AndPayTheCoinsOnce()
		{
			// Level 0 with no experience, so the gain below crosses exactly one level.
			SetProgress(0, 0);
			RegisterLevelUpScenes();
			EngineLoop.RegisterScene("LivingRoom_Scene", () => Add<UplevelController>("Uplevel"));
			SceneManager.LoadScene("LivingRoom_Scene");
			Step();
			int coins = DALPetExp.GetCoinCount();
			S("S_hunger").DebugSetNormalizedValue(0);
			S("S_hunger").AddValue(60);   // 60 experience; level 0 needs 50
			Assert.True(StepUntilScene("LevelUp_Scene", 70));
			Assert.Equal(1, DALPetExp.GetCurrentLevel());
			// Of 60 experience, 50 pay for level 1, leaving 10.
			Assert.Equal(10f, DALPetExp.GetEXPofLevel(), 3);
			Step(10);
			Assert.Equal("LevelButton-Upgrade", GameObject.Find("LevelupunlockItems - 1").GetComponent<UISprite>().spriteName);
			Assert.True(GameObject.Find("UpgradeSound").activeSelf);
			var walk = GameObject.Find("Person").GetComponent<TweenPosition>();
			Assert.Equal(0.2f, walk.to.y - walk.from.y, 3);   // at level 1 the walk rises from the lowered item

			Assert.True(StepUntilScene("Scene_LevelUpRewards", 150));
			Step();
			Assert.Equal("1", Label("RewardLevel").text);
			Assert.Equal("+10", Label("RewardCoins").text);
			Assert.Equal(coins + 10, DALPetExp.GetCoinCount());
			// Reloading the rewards scene shows +10 again but pays no second time.
			SceneManager.LoadScene("Scene_LevelUpRewards");
			Step(2);
			Assert.Equal("+10", Label("RewardCoins").text);
			Assert.Equal(coins + 10, DALPetExp.GetCoinCount());
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void AtTheTopLevel_ExperienceLeadsToNoLevelUp()
		{
			// Level 7 is the top, so even 2000 experience and 61 frames bring no level-up scene.
			SetProgress(7, 2000);
			EngineLoop.RegisterScene("LivingRoom_Scene", () => Add<UplevelController>("Uplevel"));
			SceneManager.LoadScene("LivingRoom_Scene");
			Step(61);
			Assert.True(UnityEngine.Object.FindObjectOfType<UplevelController>().IsTopLevel);
			Assert.Equal(7, DALPetExp.GetCurrentLevel());
			Assert.Equal("LivingRoom_Scene", Active());
		}

		[Fact]
		public void LevelPanels_ShowTheInfo_RenameThePet_AndSlide()
		{
			var level = Add<UILabel>("CurrentLevel"); level.gameObject.AddComponent<CurrentLevel>();
			var exp = Add<ExperienceProgressShow>("ExpShow");
			// The overlay is expected to copy the slider's 0.4 into its fill.
			exp.ExpSlider = Add<UISlider>("ExpSlider"); exp.ExpSlider.value = 0.4f; exp.ExpOverlay = Add<UISprite>("ExpOverlay");
			var info = Add<GameInfor_UIController>("GameInfo");
			info.L_Level = Add<UILabel>("L"); info.L_Acc1 = Add<UILabel>("A1"); info.L_Acc2 = Add<UILabel>("A2");
			info.L_NameShow = Add<UILabel>("N1"); info.L_NameShow1 = Add<UILabel>("N2"); info.I_NameInput = Add<UIInput>("Name");
			var ui = Add<LevelUIManager>("LevelUI");
			ui._obj_panel = Add<TweenPosition>("Panel").gameObject; ui._obj_panel.GetComponent<TweenPosition>().enabled = false;
			ui._obj_girl = new GameObject("Girl"); ui._obj_setting = new GameObject("Setting"); ui._obj_load = new GameObject("Load");
			ui._button_girl = Add<UIButton>("BGirl"); ui._button_setting = Add<UIButton>("BSetting"); ui._button = Add<UIButton>("BClose");
			ui._obj_background = Add<BoxCollider>("Background").gameObject;
			ui._begin = new GameObject("Begin").transform; ui._end = new GameObject("End").transform;
			ui._end.localPosition = new Vector3(300, 0, 0);
			Step(10);
			Assert.Equal(DALPetExp.GetCurrentLevel().ToString(), level.text);
			Assert.Equal(0.4f, exp.ExpOverlay.fillAmount);
			Assert.Equal(DALPetInfo.GetPetName(), info.L_NameShow.text);
			Assert.Equal(DALPetExp.GetEXPAccelerator().ToString(), info.L_Acc2.text);

			info.I_NameInput.value = "Lily";
			info.SetName();
			// The name still reads Lily after ReLoad, so SetName saved it.
			DALPetInfo.ReLoad();
			Assert.Equal("Lily", DALPetInfo.PetName);
			Assert.Equal("Lily", info.L_NameShow1.text);
			info.OpenURL();
			Assert.Single(Application.OpenedUrls);
			// The girl button slides the panel to _end at (300, 0, 0) within 30 frames; close
			// slides it back to _begin.
			ui.ButtonGirl();
			Step(30);
			Assert.Equal(ui._end.localPosition, ui._obj_panel.transform.localPosition);
			Assert.True(ui._obj_girl.activeSelf && ui._button.gameObject.activeSelf);
			ui.ButtonClose();
			Step(30);
			Assert.Equal(ui._begin.localPosition, ui._obj_panel.transform.localPosition);
		}

		// ---- 5. Coins ----

		static void RegisterCoinRoom(string scene)
		{
			// Each room gets an earner, a GUIText messenger with one-coin and multi-coin effects,
			// and a coin label.
			EngineLoop.RegisterScene(scene, () =>
			{
				Add<CoinsEarnerController>("CoinsEarner");
				var m = Add<GUIText>("Messager").gameObject.AddComponent<Messager>();
				m.one_effect = Add<ParticleSystem>("One"); m.overone_effect = Add<ParticleSystem>("OverOne");
				m.coin_sound = Add<AudioSource>("CoinSound");
				Add<UILabel>("CoinsLabel").gameObject.AddComponent<NowCoinsCountUpdater>();
			});
		}

		[Fact]
		public void StatusRises_EarnCoins_InEachRoom()
		{
			RegisterCoinRoom("LivingRoom_Scene");
			RegisterCoinRoom("BedRoom_Scene");
			Set(sleep: 80, hunger: 40, happy: 40);
			SceneManager.LoadScene("LivingRoom_Scene");
			Step(2);
			int coins = DALPetExp.GetCoinCount();
			S("S_hunger").AddValue(20);   // hunger rules 5→1, 15→2, 30→3: 3 coins
			Step(40);
			Assert.Equal(coins + 3, DALPetExp.GetCoinCount());
			string toast = string.Format(LocalizationManager.GetTermTranslation("messager_earncoin_{0}"), 3);
			// Waits up to 300 frames for the toast to show the three-coin message.
			for (int i = 0; i < 300 && GameObject.Find("Messager").GetComponent<GUIText>().text != toast; i++) Step();
			Assert.Equal(toast, GameObject.Find("Messager").GetComponent<GUIText>().text);
			Assert.True(GameObject.Find("One").GetComponent<ParticleSystem>().isPlaying);   // up to 3 coins

			SceneChangerBehaviourScript.GotoScene("BedRoom_Scene", true);
			Step(2);
			S("S_happy").AddValue(10);    // happy rules 5→1, 10→1: 2 coins
			Step(40);
			Assert.Equal(coins + 5, DALPetExp.GetCoinCount());
			// The coin label uses "n0", group separators with no decimals.
			Assert.Equal((coins + 5).ToString("n0"), GameObject.Find("CoinsLabel").GetComponent<UILabel>().text);
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData(0, true, true)]    // total exactly 9999
		[InlineData(1, true, false)]   // total 10000
		[InlineData(-1, false, false)]
		public void TypedCoins_AreAddedWhileTheTotalStaysAtMost9999(int amount, bool fromLimit, bool added)
		{
			int coins = DALPetExp.GetCoinCount();
			if (fromLimit) amount += 9999 - coins;
			var t = Add<InputMoneyTest>("InputMoney");
			t.UIMoneyInput = Add<UIInput>("MoneyInput");
			t.UIMoneyInput.value = amount.ToString();
			t.InputMoney();
			Assert.Equal(added ? coins + amount : coins, DALPetExp.GetCoinCount());
			// The input hides after any submission, added or refused.
			Assert.False(t.UIMoneyInput.gameObject.activeSelf);
			// Removes whatever was added, returning the coin count to where the test began.
			DALPetExp.SubCoin(DALPetExp.GetCoinCount() - coins);
		}
	}
}
