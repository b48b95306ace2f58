/*
 * Tests putting the pet to bed and cleaning her: the bedroom light switch, the sleep-scene
 * effects, the sleep refill paid with coins or a rewarded video, face cleaning by dragging and
 * rubbing, the dirt overlay and the clean hint. Scenes come from Load, which registers a build
 * callback under the scene name, loads the scene and steps two frames; tests then read the objects
 * the callback assigned. Needs are written with DebugSetNormalizedValue on a 0–1 scale and read
 * with GetValue on a 0–100 scale. Dispose clears the sleeping flag that several tests set.
 */
using System.Linq;
using System.Threading;
using DAL;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	// Putting the pet to bed (light switch, sleep refill) and cleaning her.
	public class SleepAndCleanTests : GameTest
	{
		/// <summary>
		/// The two arrays pair by index: liedown_05 ends with liedown_04, and liedown_01 ends with
		/// liedown_00.
		/// </summary>
		static readonly string[] SleepClips = { "liedown_05", "liedown_01" }, WakeClips = { "liedown_04", "liedown_00" };

		public override void Dispose()
		{
			DALPetInfo.SetSleeping(false);
			base.Dispose();
		}

		static void Load(string scene, System.Action build)
		{
			EngineLoop.RegisterScene(scene, build);
			SceneManager.LoadScene(scene);
			// Two frames let the callback's objects start before the test goes on.
			Step(2);
		}

		// The SleepSceneModifier object with its two Zz particle children, as the scenes hold it.
		static SleepSceneModifier Zz(bool bedroom)
		{
			var go = new GameObject("SleepSceneModifier");
			foreach (string n in new[] { "ZZForSleepScene", "ZZForOtherScene" })
			{
				var c = new GameObject(n);
				c.transform.parent = go.transform;
				c.AddComponent<ParticleSystem>();
			}
			var m = go.AddComponent<SleepSceneModifier>();
			// Bedroom scenes are checked through the ZZForSleepScene child, the others through
			// ZZForOtherScene.
			m.IsBedRoomScene = bedroom;
			return m;
		}

		// A tap: GLIptController raycasts on Began (the queued hit), and again on Ended (nothing queued).
		static void Tap(Component target)
		{
			Physics.QueueHit(target.GetComponent<Collider>(), target.transform.position);
			Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(100, 100) });
			Step();
			Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(100, 100) });
			Step();
			// Touches are cleared so the next step sees no finger.
			Input.SetTouches();
		}

		[Fact]
		public void TheLightSwitchPutsHerToSleepAndWakesHer()
		{
			DALPetInfo.SetSleeping(false);
			// Sleep at 50 is well short of full, so switching the light off can put her to sleep.
			DALPetStatus.GetStatusObj_Sleep().DebugSetNormalizedValue(0.5f);
			GLAniController pet = null; LightHotSpot light = null; SleepSceneModifier zz = null; SleepingMask mask = null;
			Load("BedRoom_Scene", () =>
			{
				Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
				pet = Add<GLAniController>("Girl");
				Add<GLIptController>("GLIptController");
				new GameObject("Lights");
				light = Add<BoxCollider>("LightSwitch").gameObject.AddComponent<LightHotSpot>();
				zz = Zz(true);
				mask = Add<SleepingMask>("UI Root");
				new GameObject("SleepingMask - Control - Simple Button").transform.parent = mask.transform;
			});
			GameObject lights = light.Lights;
			Assert.True(lights.activeSelf);
			Assert.False(mask.Mask.activeSelf);

			Tap(light);
			Assert.False(lights.activeSelf);
			Assert.True(DALPetInfo.IsSleeping());
			// The sleep clip's index picks the wake clip expected when the light comes back on.
			int tag = System.Array.IndexOf(SleepClips, pet.m_currentAniClip);
			Assert.True(tag >= 0, pet.m_currentAniClip);
			// The Zz particles and the sleeping mask are only checked after 50 frames.
			Step(50);
			Assert.True(zz.ZZForSleepScene.isPlaying);
			Assert.True(mask.Mask.activeSelf);

			Tap(light);
			Assert.True(lights.activeSelf);
			Assert.False(DALPetInfo.IsSleeping());
			Assert.Equal(WakeClips[tag], pet.m_currentAniClip);
			Step(50);
			Assert.False(zz.ZZForSleepScene.isPlaying);
			Assert.False(mask.Mask.activeSelf);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void WithSleepAlmostFullTheLightGoesOffButSheStaysAwake()
		{
			DALPetInfo.SetSleeping(false);
			// 99.5 counts as almost full: the light goes off but she stays awake.
			DALPetStatus.GetStatusObj_Sleep().DebugSetNormalizedValue(0.995f);
			LightHotSpot light = null;
			Load("BedRoom_Scene", () =>
			{
				Add<Camera>("Main Camera");
				Add<GLAniController>("Girl");
				Add<GLIptController>("GLIptController");
				new GameObject("Lights");
				light = Add<BoxCollider>("LightSwitch").gameObject.AddComponent<LightHotSpot>();
			});
			Tap(light);
			Assert.False(light.Lights.activeSelf);
			Assert.False(DALPetInfo.IsSleeping());
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void OutsideTheBedroomSheIsMovedAwayWhileAsleepAndBackTwoSecondsAfterWaking()
		{
			DALPetInfo.SetSleeping(true);
			GLAniController pet = null; SleepSceneModifier zz = null;
			Load("LivingRoom_Scene", () => { pet = Add<GLAniController>("Girl"); zz = Zz(false); });
			// Asleep outside the bedroom she is moved to (200, -5, 200).
			Assert.Equal(new Vector3(200, -5, 200), pet.transform.position);
			Assert.True(zz.ZZForOtherScene.isPlaying);

			DALPetInfo.SetSleeping(false);
			// Fifty frames after waking she is still away; after 61 more, 111 frames in all, she
			// is back at the origin.
			Step(50);
			Assert.False(zz.ZZForOtherScene.isPlaying);
			Assert.Equal(new Vector3(200, -5, 200), pet.transform.position);
			Step(61);
			Assert.Equal(Vector3.zero, pet.transform.position);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void WhileAsleepStatusControllerRaisesSleepAndWakesHerWhenFull()
		{
			DALPetStatus sleep = DALPetStatus.GetStatusObj_Sleep();
			float checkEvery = DALPetInfo.StatusCheckDurationSecond;
			// A zero check interval lets the status check run on the stepped frames; the finally
			// block restores the interval even if an assertion fails.
			DALPetInfo.StatusCheckDurationSecond = 0;
			try
			{
				DALPetInfo.SetSleeping(true);
				sleep.DebugSetNormalizedValue(0.5f);
				Add<StatusController>("StatusController");
				Thread.Sleep(50);
				Step(15);
				// After 50 ms of real time and 15 frames, sleep has risen above 50 and she is
				// still asleep.
				Assert.True(sleep.GetValue() > 50f);
				Assert.True(DALPetInfo.IsSleeping());

				// At 99.96 sleep counts as full and the next check wakes her.
				sleep.DebugSetNormalizedValue(0.9996f);
				Step(15);
				Assert.False(DALPetInfo.IsSleeping());
			}
			finally { DALPetInfo.StatusCheckDurationSecond = checkEvery; }
			Assert.Empty(Exceptions);
		}

		// The refill panel as the room holds it: the particle, the coin and the ad buttons, and the pet.
		static FullSleepValue Refill(float sleep, out GLAniController pet)
		{
			// Zeroing sleep before AddValue makes the stored value exactly the argument, so
			// Refill(40, …) leaves sleep at 40.
			DALPetStatus.GetStatusObj_Sleep().DebugSetNormalizedValue(0f);
			DALPetStatus.GetStatusObj_Sleep().AddValue(sleep);
			pet = Add<GLAniController>("Girl");
			var particle = Add<ParticleSystem>("sleep_full");
			particle.gameObject.SetActive(false);
			var refill = Add<FullSleepValue>("FullSleepValue");
			refill._sleep_full = particle;
			refill._obj_coin = new GameObject("coin");
			refill._obj_ads = new GameObject("ads");
			// One step lets the panel choose whether to show itself and whether to offer the coin
			// or the ad button.
			Step();
			return refill;
		}

		[Fact]
		public void TheRefillSpendsFiftyCoinsAndFillsSleep()
		{
			// Adding 60 coins ensures at least 50 are available.
			DALPetExp.AddCoin(60);
			int coins = DALPetExp.GetCoinCount(), total = DALPetExp.GetTotalCoin();
			FullSleepValue refill = Refill(40, out GLAniController pet);
			Assert.True(refill._obj_coin.activeSelf);
			Assert.False(refill._obj_ads.activeSelf);

			refill.ButtonFullSleepValue();
			// The refill takes 50 from the current coins and leaves the earned total as it was.
			Assert.Equal((coins - 50, total), (DALPetExp.GetCoinCount(), DALPetExp.GetTotalCoin()));
			Assert.Equal(100f, DALPetStatus.GetStatusObj_Sleep().GetValue());
			Assert.True(refill._sleep_full.isPlaying);
			Assert.Contains(pet.m_currentAniClip, WakeClips);
			Assert.False(refill.gameObject.activeSelf);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void TheRefillIsRefusedUnderFiftyCoinsWhateverWasEarnedBefore()
		{
			DALPetExp.AddCoin(100);
			// Coins are cut to 10 while the total earned stays at 50 or more, so a refusal must
			// follow the current count.
			DALPetExp.SubCoin(DALPetExp.GetCoinCount() - 10);
			Assert.True(DALPetExp.GetTotalCoin() >= 50);
			FullSleepValue refill = Refill(40, out _);

			refill.ButtonFullSleepValue();
			Assert.Equal(10, DALPetExp.GetCoinCount());
			Assert.Equal(40f, DALPetStatus.GetStatusObj_Sleep().GetValue());
			Assert.False(refill._sleep_full.isPlaying);
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData(ShowResult.Finished)]
		[InlineData(ShowResult.Skipped)]
		[InlineData(ShowResult.Failed)]
		public void AReadyVideoTakesThePlaceOfCoinsAndAnyResultRefills(ShowResult result)
		{
			// With a ready video the ad button replaces the coin button; Finished, Skipped and
			// Failed all refill sleep to 100 and leave the coins untouched.
			Advertisement.SetReady("rewardedVideo", result);
			int coins = DALPetExp.GetCoinCount();
			FullSleepValue refill = Refill(40, out _);
			Assert.True(refill._obj_ads.activeSelf);
			Assert.False(refill._obj_coin.activeSelf);

			refill.ButtonFullSleepValue();
			Step();
			Assert.Equal(new[] { "rewardedVideo" }, Advertisement.Shown);
			Assert.Equal(100f, DALPetStatus.GetStatusObj_Sleep().GetValue());
			Assert.Equal(coins, DALPetExp.GetCoinCount());
		}

		[Theory]
		[InlineData(66f, true)]
		[InlineData(67f, false)]
		public void TheRefillIsOfferedOnlyAtOrUnderSixtySix(float sleep, bool offered)
		{
			// The panel shows at 66 and hides at 67.
			Assert.Equal(offered, Refill(sleep, out _).gameObject.activeSelf);
		}

		// A bedroom with the face-cleaning spot (off until the cleaner is dragged) and the cleaner.
		static (TouchSpotFace spot, DragAndDrop_Cleaner cleaner) CleanScene()
		{
			TouchSpotFace spot = null; DragAndDrop_Cleaner cleaner = null;
			Load("BedRoom_Scene", () =>
			{
				Add<GLAniController>("Girl");
				Add<GLIptController>("GLIptController");
				spot = Add<BoxCollider>("HS_CleanFace").gameObject.AddComponent<TouchSpotFace>();
				spot._coineffect = Add<ParticleSystem>("CoinEffect").gameObject;
				spot._coineffect.SetActive(false);
				spot._clip = spot.gameObject.AddComponent<AudioSource>();
				spot._clip.clip = Resources.Load<AudioClip>("a/v_clean");
				// The cleaning spot starts inactive and only OnDragStart from the cleaner turns it
				// on.
				spot.gameObject.SetActive(false);
				cleaner = Add<DragAndDrop_Cleaner>("Cleaner");
				cleaner.FaceCleaner_hot = spot.gameObject;
			});
			return (spot, cleaner);
		}

		// A finger moving on the spot for the given 0.1 s frames (a moved touch turns stationary after a step).
		static void Rub(TouchSpotFace spot, int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(100, 100) });
				Physics.QueueHit(spot.GetComponent<Collider>(), spot.transform.position);
				Step(1, 0.1f);
			}
		}

		static int CoinsPlaying() => Object.FindObjectsOfType<ParticleSystem>().Count(p => p.isPlaying);

		[Fact]
		public void DraggingTheCleanerAndRubbingHerFaceCleansHer()
		{
			DALPetStatus.GetStatusObj_Clean().DebugSetNormalizedValue(0.5f);
			float exp = DALPetExp.GetEXPofGrade();
			var (spot, cleaner) = CleanScene();

			cleaner.SendMessage("OnDragStart");
			Assert.True(spot.gameObject.activeSelf);
			// Eight 0.1 s frames of rubbing leave cleanliness at 50; the ninth adds 4, giving 54,
			// plays one coin effect and the clean sound, and grants experience.
			Rub(spot, 8);
			Assert.Equal(50f, DALPetStatus.GetStatusObj_Clean().GetValue());
			Rub(spot, 1);
			Assert.Equal(54f, DALPetStatus.GetStatusObj_Clean().GetValue());
			Assert.True(DALPetExp.GetEXPofGrade() > exp);
			Assert.Equal(1, CoinsPlaying());
			Assert.True(spot._clip.isPlaying);

			cleaner.SendMessage("OnDragEnd");
			Assert.False(spot.gameObject.activeSelf);
			// After ReLoad the value is still 54, so the increase was stored.
			DALPetStatus.ReLoad();
			Assert.Equal(54f, DALPetStatus.GetStatusObj_Clean().GetValue());
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void RubbingAPetAlreadyCleanPaysNoCoinEffect()
		{
			DALPetStatus.GetStatusObj_Clean().DebugSetNormalizedValue(1f);
			var (spot, cleaner) = CleanScene();
			cleaner.SendMessage("OnDragStart");
			// Rubbing for nine frames on a pet already at 100 changes nothing and plays no coin
			// effect or sound.
			Rub(spot, 9);
			Assert.Equal(100f, DALPetStatus.GetStatusObj_Clean().GetValue());
			Assert.Equal(0, CoinsPlaying());
			Assert.False(spot._clip.isPlaying);
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData("face-001", 0.3f, 0.7f)]
		[InlineData("face-001", 0.8f, 0f)]
		[InlineData("body-001", 0.3f, 1f)]
		public void DirtFadesInOnTheFaceAsCleanlinessDrops(string mesh, float clean, float alpha)
		{
			DALPetStatus.GetStatusObj_Clean().DebugSetNormalizedValue(clean);
			var renderer = Add<SkinnedMeshRenderer>(mesh);
			renderer.materials = new[] { new Material(Shader.Find("Skin")) { name = "skin" } };
			var dirt = renderer.gameObject.AddComponent<DirtSetter>();
			Step();
			Material m = renderer.materials[dirt.MaterialIndex];
			// A second material whose name begins with "dirtface" is added at MaterialIndex.
			Assert.Equal(2, renderer.materials.Length);
			Assert.StartsWith("dirtface", m.name);
			Assert.Equal(alpha, m.GetColor("_Color").a, 3);
		}

		[Fact]
		public void TheCleanHintFadesAfterFiveSecondsAndADirtyPetOpensTheCleanTip()
		{
			var hint = Add<UISprite>("panel_clean");
			var fade = hint.gameObject.AddComponent<TweenAlpha>();
			// The hint's alpha tween runs to 0 and starts disabled; when it finishes it calls
			// AlpheEnd.
			fade.to = 0f;
			fade.enabled = false;
			var panel = Add<PanelClean>("PanelClean");
			panel.panel_clean = hint.gameObject;
			EventDelegate.Add(fade.onFinished, panel.AlpheEnd);

			DALPetInfo.SetSleeping(false);
			DALPetStatus.GetStatusObj_Hunger().DebugSetNormalizedValue(0.8f);
			DALPetStatus.GetStatusObj_Sleep().DebugSetNormalizedValue(0.8f);
			// Hunger and sleep are high and cleanliness low, so only the clean tip should open.
			DALPetStatus.GetStatusObj_Clean().DebugSetNormalizedValue(0.2f);
			TipBombBoxScirpt tips = Tips();
			Hud();

			Step(2);
			Assert.True(hint.gameObject.activeSelf);
			Assert.True(tips._panel_obj_calen.activeSelf);
			Assert.False(tips._panel_obj_sleep.activeSelf);
			// After 147 frames the hint is still fully opaque; 15 frames later the hint and the
			// clean tip are fading, and 30 frames after that the hint is gone.
			Step(145);
			Assert.Equal(1f, hint.alpha);
			Step(15);
			Assert.True(hint.alpha < 1f);
			Assert.True(tips._panel_obj_calen.GetComponent<UISprite>().alpha < 1f);
			Step(30);
			Assert.False(hint.gameObject.activeSelf);
			Assert.Empty(Exceptions);
		}

		/// <summary>
		/// Every public GameObject field gets an inactive sprite, named after the field, with a
		/// scale tween and an alpha tween to 0.
		/// </summary>
		static TipBombBoxScirpt Tips()
		{
			var tips = Add<TipBombBoxScirpt>("TipBombBox");
			foreach (var f in typeof(TipBombBoxScirpt).GetFields().Where(f => f.FieldType == typeof(GameObject)))
			{
				var p = Add<UISprite>(f.Name);
				p.gameObject.AddComponent<TweenScale>();
				p.gameObject.AddComponent<TweenAlpha>().to = 0f;
				p.gameObject.SetActive(false);
				f.SetValue(tips, p.gameObject);
			}
			return tips;
		}

		// The room HUD with every widget it draws; its alerts open TipBombBoxScirpt's panels.
		static UIStatusController Hud()
		{
			var hud = Add<UIStatusController>("HUD");
			foreach (var f in typeof(UIStatusController).GetFields().Where(f => typeof(Component).IsAssignableFrom(f.FieldType)))
			{
				var c = new GameObject(f.Name).AddComponent(f.FieldType);
				if (c is UIProgressBar) c.gameObject.AddComponent<UISprite>();
				f.SetValue(hud, c);
			}
			var button = Add<UIButton>("RoomButton");
			hud.S_SelectedSceneButton.transform.parent = button.transform;
			hud.S_Buttons.Add(button);
			hud.S_Labels.Add(Add<UILabel>("RoomLabel"));
			return hud;
		}
	}
}
