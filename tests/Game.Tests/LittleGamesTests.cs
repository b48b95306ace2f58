/*
 * Drives the little-games hub and the scenes around it through the test engine loop. Each test
 * registers a scene builder with EngineLoop, loads a room, steps frames, then checks the active
 * scene, pet status, ad counters and recorded exceptions. EnterHub and MusicScene wire their
 * scenes lazily, so the fields ctl, ui and menu point at the components of whichever scene
 * instance was built last. Sleep and SeedAVisit must run before a scene loads because the
 * controllers read that state on entry. Dispose unwinds the static scene history before
 * base.Dispose runs.
 */
using System.Linq;
using DAL;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	// The little-games hub, the older hub, the music game, the tile pieces and the cloak room's back button.
	public class LittleGamesTests : GameTest
	{
		/// <summary>
		/// Nine names, LittleGame_0 to LittleGame_8, handed to the controller as SceneNames, so
		/// button i should reach LittleGame_i. The music test overwrites index 1; xUnit builds a
		/// new instance for each test, so that change stays inside that test.
		/// </summary>
		readonly string[] games = Enumerable.Range(0, 9).Select(i => "LittleGame_" + i).ToArray();
		/// <summary>
		/// Assigned by the builder registered in EnterHub each time the selector scene is built,
		/// not at construction.
		/// </summary>
		LittleGameController ctl;
		LittleGameSelectorUI ui;
		MainMenu menu;

		/// <summary>
		/// Backs out of every recorded scene change so the static history starts empty for the next
		/// test.
		/// </summary>
		public override void Dispose()
		{
			while (!SceneChangerBehaviourScript.IsSceneHistroyEmpty()) SceneChangerBehaviourScript.Back();
			base.Dispose();
		}

		static string Scene() => SceneManager.GetActiveScene().name;

		/// <summary>
		/// Zeroes sleep, then adds, so the result is exactly value whatever the previous level was;
		/// Sleep(20) reads back as 20 in the rewarded-video test.
		/// </summary>
		static void Sleep(float value)
		{
			DALPetStatus.GetStatusObj_Sleep().DebugSetNormalizedValue(0f);
			DALPetStatus.GetStatusObj_Sleep().AddValue(value);
		}

		/// <summary>
		/// Inactive placeholder, so an assertion can tell whether the controller switched it on.
		/// </summary>
		static GameObject Hidden(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		// The LittleGameSelector scene (LittleGameController and its buttons), entered from the room by its hotspot.
		void EnterHub()
		{
			// The builder runs when the scene loads, which lets it wire fields that the scene's
			// components read on start.
			EngineLoop.RegisterScene("LittleGameSelector", () =>
			{
				ctl = Add<LittleGameController>("LittleGameController");
				ctl.SceneNames = games;
				ctl._loadbg = Hidden("LoadBg");
				ctl._lablenostrenth = Hidden("NoStrength");
				ui = Add<LittleGameSelectorUI>("LittleGameSelectorUI");
			});
			SceneManager.LoadScene("LivingRoom_Scene");
			Step();
			Assert.True(SceneChangerBehaviourScript.GotoByHotSpotName("hs_littlegame", false));
			// Two frames after the hotspot call, the selector scene is already active.
			Step(2);
			Assert.Equal("LittleGameSelector", Scene());
		}

		// The controller loads the interstitial on about one visit in three (its first Random.Range).
		static void SeedAVisit(bool loads)
		{
			// Probes seeds 1, 2, … until the first Random.Range(0, 3) gives the wanted outcome (0
			// meaning load). It then reseeds with that seed because the probe used up the draw
			// that the controller must repeat.
			int seed = 0;
			do { Random.InitState(++seed); } while ((Random.Range(0, 3) == 0) != loads);
			Random.InitState(seed);
		}

		[Fact]
		public void AGameButtonLoadsItsSceneAfterThreeSecondsWhenSheHasStrength()
		{
			// Sleep 80 is above the alert level; the three level and score values are set to
			// non-default values so the reset on start is visible.
			Sleep(80);
			GameDrawLineData.Wantlevel_id = 7;
			GameDrawLineData.Current_Cup = 3;
			GameDrawLineData.Current_Coin = 9;
			EnterHub();

			ui.StartLittleGame_3();
			Assert.True(ctl._loadbg.activeSelf);
			Assert.False(ctl._lablenostrenth.activeSelf);
			// Starting a game resets the wanted level to 1 and the cup and coin counts to 0.
			Assert.Equal(1, GameDrawLineData.Wantlevel_id);
			Assert.Equal(0, GameDrawLineData.Current_Cup + GameDrawLineData.Current_Coin);
			// The scene is still the selector after 85 frames and the game after 95, which
			// brackets the three-second delay named by this test.
			Step(85);
			Assert.Equal("LittleGameSelector", Scene());
			Step(10);
			Assert.Equal("LittleGame_3", Scene());
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void AtTheSleepAlertAGameIsRefusedWithTheNoStrengthLabel()
		{
			// Sleep 30 is the alert level, so the press shows the no-strength label instead of the
			// loading background.
			Sleep(30);
			EnterHub();
			ui.StartLittleGame_0();
			Assert.True(ctl._lablenostrenth.activeSelf);
			Assert.False(ctl._loadbg.activeSelf);
			// 120 frames outlast the load delay of the first test, so staying in the selector
			// shows that no load was queued.
			Step(120);
			Assert.Equal("LittleGameSelector", Scene());
		}

		[Fact]
		public void TheRewardedVideoRefillsSleepAndStartsTheRefusedGame()
		{
			Sleep(20);
			EnterHub();
			ui.StartLittleGame_2();
			// With no rewarded video ready, nothing is shown and sleep stays at 20.
			ctl.WatchVedio();
			Assert.Empty(Advertisement.Shown);
			Assert.Equal(20f, DALPetStatus.GetStatusObj_Sleep().GetValue());

			// A Skipped result still refills sleep to 100 and loads game 2, the one that was
			// refused before the video.
			Advertisement.SetReady("rewardedVideo", ShowResult.Skipped);
			ctl.WatchVedio();
			Step();
			Assert.Equal(100f, DALPetStatus.GetStatusObj_Sleep().GetValue());
			Assert.False(ctl._lablenostrenth.activeSelf);
			Step(100);
			Assert.Equal("LittleGame_2", Scene());
		}

		[Theory]
		[InlineData(false, true)]
		[InlineData(true, false)]
		public void BackGoesToTheRoomThroughAReadyInterstitial(bool interstitial, bool loads)
		{
			// loads only governs whether the hub requests an interstitial on entry; interstitial
			// governs whether one is shown on Back. In both rows Back still ends in the room.
			SeedAVisit(loads);
			EnterHub();
			Assert.Equal(loads ? 1 : 0, GoogleMobileAd.InterstitialLoads);
			GoogleMobileAd.SetInterstitialReady(interstitial);

			ui.BackToMainGame();
			Step();
			Assert.Equal(interstitial ? 1 : 0, GoogleMobileAd.InterstitialShows);
			Assert.Equal("LivingRoom_Scene", Scene());
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void TheStoreButtonsHandTheMarketPageToAndroid()
		{
			EnterHub();
			ctl.OpenUrlCandyMatch();
			ctl.OpenUrlOldGirl();
			// Keeps only recorded startActivity calls; their order matches the order of the two
			// button calls above.
			string[] opened = AndroidJavaObject.Calls.Where(c => c.StartsWith("Call ") && c.Contains(".startActivity(")).ToArray();
			Assert.Equal(2, opened.Length);
			Assert.Contains("market://details?id=game.funny.match.candy", opened[0]);
			Assert.Contains("market://details?id=talking.mypretty.girl", opened[1]);
		}

		[Theory]
		[InlineData(150, 2, 30f)]
		[InlineData(3700, 50, 100f)]
		public void TheOlderHubPaysACoinAWholeMinuteUpToFiftyAndHappinessForTheTimePlayed(int seconds, int coins, float happy)
		{
			// Happiness starts at 0, so its final value is the reward alone. With 150 s played,
			// 150 / 60 floors to 2 coins and 150 / 5 gives 30 happiness. With 3700 s played, 61
			// whole minutes cap at 50 coins and 740 caps at 100 happiness.
			DALPetStatus.GetStatusObj_Happy().DebugSetNormalizedValue(0f);
			int before = DALPetExp.GetCoinCount();
			LittleGameSelector hub = null;
			EngineLoop.RegisterScene("LittleGameSelector", () =>
			{
				hub = Add<LittleGameSelector>("LittleGameSelector");
				hub.SceneNames = games;
			});
			SceneManager.LoadScene("LivingRoom_Scene");
			Step();
			SceneChangerBehaviourScript.GotoByHotSpotName("hs_littlegame", false);
			Step(2);
			// Later calls go through first, the instance built on entry.
			LittleGameSelector first = hub;

			first.StartLittleGame(4);
			Step();
			Assert.Equal("LittleGame_4", Scene());
			// seconds / 10 frames of 10 s each, e.g. 15 frames for 150 s.
			Step(seconds / 10, 10f);
			first.EndLittleGame();
			Step(2);
			Assert.Equal("LittleGameSelector", Scene());
			// Unity's overloaded == makes a reference to a destroyed component compare equal to
			// null.
			Assert.True(hub == null);

			first.BackToMainGame();
			Step();
			Assert.Equal("LivingRoom_Scene", Scene());
			Assert.Equal(before + coins, DALPetExp.GetCoinCount());
			Assert.Equal(happy, DALPetStatus.GetStatusObj_Happy().GetValue(), 0);
			Assert.True(first == null);
			Assert.Empty(Exceptions);
		}

		// The GameMusic scene: MainMenu with GuitarGameplay and SongPlayer on its GameObject, and its three panels.
		void MusicScene(float songSeconds)
		{
			// The clip has 1000 × songSeconds mono samples at 1000 Hz, so it lasts songSeconds;
			// MusicScene(2f) gives 2000 samples and 2 s.
			EngineLoop.RegisterScene("GameMusic", () =>
			{
				var go = new GameObject("MainMenu");
				go.AddComponent<AudioSource>();
				go.AddComponent<GuitarGameplay>().Playlist = new[] { new SongData { Clip = AudioClip.Create("song", (int)(1000 * songSeconds), 1, 1000, false) } };
				go.AddComponent<SongPlayer>();
				menu = go.AddComponent<MainMenu>();
				menu.play_panel = new GameObject("PlayPanel");
				menu.finished_panel = Hidden("FinishedPanel");
				menu.isexit_panel = Hidden("IsExitPanel");
			});
		}

		/// <summary>
		/// The key is held for exactly one frame and then released, so the game sees a single
		/// press.
		/// </summary>
		static void Escape()
		{
			Input.SetKey(KeyCode.Escape, true);
			Step();
			Input.SetKey(KeyCode.Escape, false);
		}

		[Fact]
		public void TheMusicGamePlaysPausesOnEscapeEndsOnYesAndPaysHappinessBackInTheHubWhoseBackLeadsToTheRoom()
		{
			// The seed makes the hub request an interstitial on this visit.
			SeedAVisit(true);
			Sleep(80);
			DALPetStatus.GetStatusObj_Happy().DebugSetNormalizedValue(0.5f);
			games[1] = "GameMusic";
			MusicScene(60f);
			EnterHub();
			ui.StartLittleGame_1();
			Step(100);
			Assert.Equal("GameMusic", Scene());
			AudioSource song = menu.GetComponent<AudioSource>();

			menu.PlayStartGame();
			Assert.False(menu.play_panel.activeSelf);
			Assert.True(song.isPlaying);
			Step(300);
			Escape();
			Assert.True(menu.isexit_panel.activeSelf);
			Assert.False(song.isPlaying);
			Step(30);
			menu.ButtonNo();
			Assert.False(menu.isexit_panel.activeSelf);
			Assert.True(song.isPlaying);
			// The song reached about 10 s in the frames before Escape and did not advance during
			// the 30 paused frames.
			Assert.InRange(song.time, 9.9f, 10.2f);

			Escape();
			menu.ButtonYes();
			Assert.True(menu.finished_panel.activeSelf);
			Assert.False(song.isPlaying);
			float played = Time.time - LittleGameData.Game_Start_Time;
			Assert.InRange(played, 11f, 12f);
			GoogleMobileAd.SetInterstitialReady(true);
			menu.EndLittleGame();
			Step();
			// Happiness was 50, and the game pays played / 5 on top; 11.5 s played gives 52.3.
			Assert.Equal(50f + played / 5f, DALPetStatus.GetStatusObj_Happy().GetValue(), 1);
			Assert.True(GoogleMobileAd.Banners.Single().IsDestroyed);
			Assert.Equal("LittleGameSelector", Scene());
			// Left scenes no longer hear the interstitial close: Back from this visit reaches the room.
			Step(30);
			// Captured so the next assertion shows that Back from this visit pays no happiness.
			float happy = DALPetStatus.GetStatusObj_Happy().GetValue();
			GoogleMobileAd.SetInterstitialReady(true);
			ui.BackToMainGame();
			Step();
			Assert.Equal(("LivingRoom_Scene", happy), (Scene(), DALPetStatus.GetStatusObj_Happy().GetValue()));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void WhenTheSongEndsTheFinishMenuShowsAndRestartPlaysAgain()
		{
			// With a 2 s song, the finish panel is still hidden after 55 frames and showing after
			// 65.
			MusicScene(2f);
			SceneManager.LoadScene("GameMusic");
			Step();
			menu.PlayStartGame();
			Step(55);
			Assert.False(menu.finished_panel.activeSelf);
			Step(10);
			Assert.True(menu.finished_panel.activeSelf);

			MainMenu old = menu;
			menu.RestartGame();
			Step();
			// Restart reloads GameMusic: the old MainMenu is destroyed with its banner, and menu
			// points at the new instance.
			Assert.True(old == null && GoogleMobileAd.Banners[0].IsDestroyed);
			Assert.Equal("GameMusic", Scene());
			Assert.True(menu.play_panel.activeSelf);
			Assert.False(menu.finished_panel.activeSelf);
		}

		[Fact]
		public void ATileTakesThePowerAndTheMaterialOfItsValue()
		{
			Tile tile = Add<MeshRenderer>("Tile").gameObject.AddComponent<Tile>();
			// 2048 is 2 to the power 11, so power is 11 and the material name matches the value's
			// text.
			tile.setValue(2048);
			Assert.Equal(11, tile.power);
			Assert.Equal("2048", tile.GetComponent<Renderer>().sharedMaterial.name);
		}

		[Fact]
		public void ATileMovesToItsNewPlaceReportsFinishedAndGrowsIn()
		{
			TileAnimator tile = Add<TileAnimator>("Tile");
			// The tile starts at the origin with target (1, 2, 0); three 0.03 s frames are enough
			// to arrive.
			tile.setPosition(Vector3.zero, new Vector3(1, 2, 0));
			tile.animatePositionChange();
			Assert.False(tile.isFinished());
			Step(3, 0.03f);
			Assert.Equal(new Vector3(1, 2, 0), tile.transform.position);
			Assert.True(tile.isFinished());

			// A second call once the tile has arrived leaves it finished.
			tile.animatePositionChange();
			Assert.True(tile.isFinished());

			// From zero scale, 15 frames of the entry animation end at (1, 1, 0.1).
			tile.transform.localScale = Vector3.zero;
			tile.entryAnimation();
			Step(15);
			Assert.Equal(new Vector3(1f, 1f, 0.1f), tile.transform.localScale);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void TheGirlPlaysWinOrMissThenFallsBackToIdle()
		{
			GirlAnimationControl girl = Add<GirlAnimationControl>("Girl");
			// The same Animator is assigned to the control and kept locally, so the states and
			// triggers it records can be read.
			Animator animator = girl.gril_animator = girl.gameObject.AddComponent<Animator>();
			Step();
			girl.PLayWin();
			Step(20);
			Assert.Equal("Win", animator.currentState);
			Step(15);
			Assert.Equal("Idle", animator.currentState);
			girl.PlayMiss();
			Step(35);
			// The trigger log shows that each clip is followed by a return to Idle.
			Assert.Equal(new[] { "Win", "Idle", "Miss", "Idle" }, animator.triggers);
		}

		[Fact]
		public void TheCloakRoomBackButtonReturnsToTheRoomSheCameFrom()
		{
			CloakSceneBack back = null;
			// back is assigned only when the cloak room scene is built by the hotspot call below.
			EngineLoop.RegisterScene("CloakRoom_Scene", () => back = Add<CloakSceneBack>("BackButton"));
			SceneManager.LoadScene("BedRoom_Scene");
			Step();
			SceneChangerBehaviourScript.GotoByHotSpotName("hs_cloakroom", false);
			Step();
			Assert.Equal("CloakRoom_Scene", Scene());

			back.BackToMainGame();
			Step();
			// Back returns to BedRoom_Scene, the room the cloak room was entered from.
			Assert.Equal("BedRoom_Scene", Scene());
		}
	}
}
