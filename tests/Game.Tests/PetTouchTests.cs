/*
 * Drives the pet's touch reactions, mood idles, prop sounds, walking, swipe tricks, animation
 * browser and small timed and UI helpers by building a minimal room in a loaded scene. Each test
 * feeds in synthetic touches and queued raycast hits, steps frames, and then checks the playing
 * clip, the audio and the stored need values. The constructor loads experience data, records the
 * five need values and clears the sleeping, moving and sofa flags. Dispose hides the prop hot
 * spots, clears those flags again and writes the recorded needs back, so one test's changes do not
 * carry into the next. Room has to run before anything else is added, because it loads the scene.
 */
using System.Linq;
using DAL;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class PetTouchTests : GameTest
	{
		/// <summary>
		/// Need ids restored after every test; the index of each id is the index of its value in
		/// saved.
		/// </summary>
		static readonly string[] Needs = { "S_sleep", "S_hunger", "S_happy", "S_clean", "S_beauty" };
		/// <summary>
		/// Read on the 0–100 scale that GetValue returns, in the same order as Needs; Dispose
		/// passes each one back through Set, which rescales it.
		/// </summary>
		readonly float[] saved;

		public PetTouchTests()
		{
			DALPetExp.Load();
			// The values are recorded before Calm, so they are the needs as the previous run left
			// them.
			saved = Needs.Select(id => DALPetStatus.GetObjById(id).GetValue()).ToArray();
			Calm();
		}

		public override void Dispose()
		{
			// Prop hot spots left behind by a test are deactivated before the flags and needs are
			// restored.
			foreach (var h in Object.FindObjectsOfType<AudioHotSpot>()) h.gameObject.SetActive(false);
			Calm();
			// Restoring through Set turns a saved 55 back into a normalized 0.55.
			for (int i = 0; i < Needs.Length; i++) Set(Needs[i], saved[i]);
			base.Dispose();
		}

		static void Calm() { DALPetInfo.SetSleeping(false); DALPetInfo.SetMoving(false); DALPetInfo.SetSitSoFa(false); }
		/// <summary>
		/// Takes a 0–100 value and stores it normalized, so Set("S_happy", 50) writes 0.5.
		/// </summary>
		static void Set(string id, float v) => DALPetStatus.GetObjById(id).DebugSetNormalizedValue(v / 100f);
		static float Value(string id) => DALPetStatus.GetObjById(id).GetValue();

		// NGUI's UI layer: the room's HUD camera and its widgets are on it.
		const int UiLayer = 5;

		/// <summary>
		/// Loads the scene, steps once, then adds a UI root camera with UICamera on the UI layer
		/// and a tagged main camera at (0, 1, -10); the walk tests measure the returned camera's
		/// movement against that start point.
		/// </summary>
		static Camera Room(string scene)
		{
			SceneManager.LoadScene(scene);
			Step();
			new GameObject("UI Root") { layer = UiLayer }.AddComponent<Camera>().gameObject.AddComponent<UICamera>();
			var cam = new GameObject("Main Camera") { tag = "MainCamera" };
			cam.transform.position = new Vector3(0, 1, -10);
			return cam.AddComponent<Camera>();
		}

		static GLAniController Pet() => Add<GLAniController>("Girl");
		/// <summary>
		/// Null when nothing plays, which is why tests compare against Clip(pet) ?? "".
		/// </summary>
		static string Clip(Component pet) => pet.GetComponent<Animation>().playingClip;

		/// <summary>
		/// A box collider at the given point, the origin by default, used as a raycast target for
		/// props, floor, sofas and buttons.
		/// </summary>
		static Collider Thing(string name, Vector3 at = default)
		{
			var go = new GameObject(name);
			go.transform.position = at;
			return go.AddComponent<BoxCollider>();
		}

		/// <summary>
		/// The object's name selects the spot's entry; the entry for a spot named "HS_hand" in the
		/// living room is keyed "HS_hand@LivingRoom_Scene".
		/// </summary>
		static Collider Spot(string name)
		{
			var c = Thing(name);
			c.gameObject.AddComponent<TouchSpot>();
			return c;
		}

		/// <summary>
		/// Sets one touch, queues a hit on the collider at the given point or, failing that, at the
		/// collider's own position, then steps a frame; with no collider nothing is queued.
		/// </summary>
		static void Touch(TouchPhase phase, Vector2 at, Collider hit = null, Vector3? point = null)
		{
			Input.SetTouches(new Touch { phase = phase, position = at });
			if (hit != null) Physics.QueueHit(hit, point ?? hit.transform.position);
			Step();
		}

		/// <summary>
		/// Both phases carry a hit on the same collider at screen point zero.
		/// </summary>
		static void Tap(Collider c)
		{
			Touch(TouchPhase.Began, Vector2.zero, c);
			Touch(TouchPhase.Ended, Vector2.zero, c);
		}

		// The status StatusController computes from the needs (it looks every 15th frame).
		static void Mood(float hunger, float sleep, float happy)
		{
			// Values are on the 0–100 scale; for example Mood(10, 80, 80) leaves her hungry but
			// rested and happy.
			Set("S_hunger", hunger); Set("S_sleep", sleep); Set("S_happy", happy);
			Add<StatusController>("StatusController");
			Step(15);
		}

		/// <summary>
		/// Four tip panels, each with a sprite, a scale tween and an alpha tween, start inactive,
		/// so a panel's activeSelf shows which tip was opened.
		/// </summary>
		static TipBombBoxScirpt Tips()
		{
			GameObject Panel(string n)
			{
				var g = new GameObject(n);
				g.AddComponent<UISprite>(); g.AddComponent<TweenScale>(); g.AddComponent<TweenAlpha>();
				g.SetActive(false);
				return g;
			}
			var tips = Add<TipBombBoxScirpt>("TipBombBox");
			tips._panel_obj_calen = Panel("clean"); tips._panel_obj_beau = Panel("beauty");
			tips._panel_obj_sleep = Panel("sleep"); tips._panel_obj_eat = Panel("eat");
			return tips;
		}

		/// <summary>
		/// Only the first of the four sofa points is placed, at (1, 0, 1); the sofa test expects
		/// that point as both the agent's destination and her final position.
		/// </summary>
		static GirlMove Walker(Camera cam)
		{
			var pet = Pet();
			pet.gameObject.AddComponent<NavMeshAgent>();
			var gm = pet.gameObject.AddComponent<GirlMove>();
			gm._camera = cam.gameObject;
			gm._safa_points = Enumerable.Range(0, 4).Select(i => new GameObject("sofa_point" + i)).ToArray();
			gm._safa_points[0].transform.position = new Vector3(1, 0, 1);
			return gm;
		}

		/// <summary>
		/// Clips and sounds pair by index: the browser test expects dance_01 with liedown_01 and
		/// dance_02 with eat_end.
		/// </summary>
		static (ChartMenuAni, GameObject up3) Browser(GLAniController pet)
		{
			pet._RandomAniAll = new[] { "dance_00", "dance_01", "dance_02" }.Select(n => new AnimationClip { name = n }).ToArray();
			pet._RandomAniAllSound = new[] { "liedown_00", "liedown_01", "eat_end" };
			var menu = Add<ChartMenuAni>("ChartMenuAni");
			var up3 = new GameObject("hs_up3");
			up3.transform.localPosition = new Vector3(0, 0, 5);
			var tp = up3.AddComponent<TweenPosition>();
			// The tween ends at y 10, the y that hs_up3 is expected to reach once the menu is
			// revealed.
			tp.from = new Vector3(0, -50, 5); tp.to = new Vector3(0, 10, 5);
			menu._hs_up3 = up3;
			menu._hs_up5 = new GameObject("hs_up5");
			menu._hs_up5.transform.localPosition = new Vector3(30, 0, 0);
			return (menu, up3);
		}

		// Touching her: head taps, their reactions and events
		[Fact]
		public void TouchingHerHeadPlaysAReactionAndAppliesItsEvent()
		{
			Room("LivingRoom_Scene");
			var pet = Pet();
			Add<GLIptController>("GLIptController");
			var head = Spot("HS_head");
			Step();
			Set("S_happy", 50);
			// Experience is recorded before the tap so the test can check that it grows.
			float exp = DALPetExp.GetEXPofGrade();

			Tap(head);

			Assert.Contains(Clip(pet), new[] { "touch_head_00", "touch_head_01" });
			var voice = pet.GetComponent<AudioSource>();
			Assert.True(voice.isPlaying);
			Assert.Contains(voice.clip.name, new[] { "v_touch_head_00", "v_touch_head_01" });
			// The head event raises happiness by 5, from 50 to 55; reading it again after ReLoad
			// checks that the new value was stored.
			Assert.Equal(55f, Value("S_happy"), 3);
			Assert.True(DALPetExp.GetEXPofGrade() > exp);
			DALPetStatus.ReLoad();
			Assert.Equal(55f, Value("S_happy"), 3);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void ASpotWhoseEntryListsNoClickClipsIgnoresATap()
		{
			Room("LivingRoom_Scene");
			var pet = Pet();
			Add<GLIptController>("GLIptController");
			TouchSpot.Init();
			// After Init, reflection fetches the private static s_dict table and replaces the hand
			// spot's living-room entry with one that lists sounds in sc but no click clips.
			var table = (System.Collections.IDictionary)typeof(TouchSpot).GetField("s_dict", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			table["HS_hand@LivingRoom_Scene"] = new TouchSpot.TouchSpotJSON { sc = new[] { "v_wave" } };
			var hand = Spot("HS_hand");
			Step();
			Tap(hand);
			Assert.DoesNotContain("touch_", Clip(pet) ?? "");
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData("sleep")]
		[InlineData("move")]
		[InlineData("sofa")]
		[InlineData("dining")]
		[InlineData("ui")]
		public void ATouchDoesNothingWhileSheCannotReact(string state)
		{
			// The dining case needs the dining-room scene; every other case uses the living room.
			Room(state == "dining" ? "DiningRoom_Scene" : "LivingRoom_Scene");
			var pet = Pet();
			Add<GLIptController>("GLIptController");
			var body = Spot("HS_body");
			// In the "ui" case a camera tagged UICamera is present to test the tap against.
			if (state == "ui") new GameObject("UI Camera") { tag = "UICamera" }.AddComponent<Camera>();
			Step();
			Set("S_happy", 50);
			if (state == "sleep") DALPetInfo.SetSleeping(true);
			if (state == "move") DALPetInfo.SetMoving(true);
			if (state == "sofa") DALPetInfo.SetSitSoFa(true);

			// Over the UI: the UI camera's ray hits a button before the world ray would hit her.
			Touch(TouchPhase.Began, Vector2.zero, state == "ui" ? null : body);
			// The button hit is queued before the body hit that the Ended touch queues, so the UI
			// ray finds the button first.
			if (state == "ui") Physics.QueueHit(Thing("Button"), Vector3.zero);
			Touch(TouchPhase.Ended, Vector2.zero, body);

			Assert.DoesNotContain("touch_", Clip(pet) ?? "");
			// Happiness stays at 50: no event is applied in any of these states.
			Assert.Equal(50f, Value("S_happy"), 3);
		}

		[Fact]
		public void TheUiCameraLetsATouchOnHerThrough()
		{
			Room("LivingRoom_Scene");
			var pet = Pet();
			Add<GLIptController>("GLIptController");
			var head = Spot("HS_head");
			new GameObject("UI Camera") { tag = "UICamera" }.AddComponent<Camera>();
			Step();
			Set("S_happy", 50);
			// Her head is 5 units off: beyond the UI camera's 1-unit probe.
			foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended })
			{
				Input.SetTouches(new Touch { phase = phase });
				Physics.QueueHit(new RaycastHit { collider = head, distance = 5 });
				Step();
			}
			// Both hits are at distance 5, yet the head still reacts and happiness rises from 50
			// to 55.
			Assert.StartsWith("touch_head_0", Clip(pet));
			Assert.Equal(55f, Value("S_happy"), 3);
		}

		[Theory]
		[InlineData(1.5f, "LivingRoom_Scene")]
		[InlineData(0.5f, "BedRoom_Scene")]
		public void ThirdHeadTapIsPlainWhenSlowOrInTheBedroom(float gap, string scene)
		{
			// One case taps slowly in the living room, the other taps quickly in the bedroom;
			// neither should give the special third-tap reaction.
			Room(scene);
			var pet = Pet();
			Add<GLIptController>("GLIptController");
			var head = Spot("HS_head");
			Step();
			// Each tap follows a single frame of gap seconds.
			for (int i = 0; i < 3; i++) { Step(1, gap); Tap(head); }
			Assert.StartsWith("touch_head_0", Clip(pet));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void ThreeQuickHeadTapsPlayTheSpecialThenTheRepeatReaction()
		{
			Room("LivingRoom_Scene");
			var pet = Pet();
			Add<GLIptController>("GLIptController");
			var head = Spot("HS_head");
			Step();
			// Three taps 0.5 s apart in the living room give damage_25 on the third.
			for (int i = 0; i < 3; i++) { Step(1, 0.5f); Tap(head); }
			Assert.Equal("damage_25", Clip(pet));

			// A fourth quick tap plays down_20_p, and 35 frames later getup_20_p follows.
			Step(1, 0.5f);
			Tap(head);
			Assert.Equal("down_20_p", Clip(pet));
			Step(35);
			Assert.Equal("getup_20_p", Clip(pet));

			// After a 3-second frame the sequence has reset and a tap plays a plain head reaction.
			Step(1, 3f);
			Tap(head);
			Assert.StartsWith("touch_head_0", Clip(pet));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void InHerSecondBedAOneClipReactionPlaysThatClip()
		{
			Room("BedRoom_Scene");
			var pet = Pet();
			int seed = 0;
			// Looks for the smallest seed from 1 upward whose first Random.Range(0, 2) draw is 1,
			// then re-seeds with it so the two-way random choice in the bedroom lands on its
			// second option.
			do { Random.InitState(++seed); } while (Random.Range(0, 2) != 1);
			Random.InitState(seed);
			Step();
			pet.MStartIdleContinueClick();
			Assert.Equal("damage_25", Clip(pet));
			pet.ToSleep();
			// ToSleep then plays liedown_01.
			Assert.Equal("liedown_01", Clip(pet));
		}

		// The want-eat / want-sleep rule shared by the touch spots, the animation browser and the walk.
		[Theory]
		[InlineData("eat", "touch")]
		[InlineData("sleep", "touch")]
		[InlineData("eat", "browser")]
		[InlineData("sleep", "browser")]
		[InlineData("eat", "walk")]
		[InlineData("sleep", "walk")]
		public void AWantOpensItsTipInsteadOfReacting(string want, string via)
		{
			var cam = Room("LivingRoom_Scene");
			var tips = Tips();
			// Eat gives hunger 10 and sleep 80, sleep gives the reverse; happiness is 80 in both.
			Mood(want == "eat" ? 10 : 80, want == "eat" ? 80 : 10, 80);
			// Read after Mood, so the final check sees any change the interaction made.
			float happy = Value("S_happy");

			if (via == "touch")
			{
				var pet = Pet();
				Add<GLIptController>("GLIptController");
				var body = Spot("HS_body");
				Step();
				Tap(body);
				Assert.DoesNotContain("touch_", Clip(pet) ?? "");
			}
			else if (via == "browser")
			{
				var pet = Pet();
				var (menu, _) = Browser(pet);
				Step();
				menu.BUttonRight();
				Assert.DoesNotContain("dance_", Clip(pet) ?? "");
			}
			else
			{
				var gm = Walker(cam);
				var floor = Thing("AudioHotSpot_livingground");
				Step();
				// Began carries no hit; Ended hits the floor at (2, 0, 0), the same tap that makes
				// her walk in the floor test.
				Touch(TouchPhase.Began, Vector2.zero);
				Touch(TouchPhase.Ended, Vector2.zero, floor, new Vector3(2, 0, 0));
				Assert.False(DALPetInfo.IsMoving());
			}

			// Only the panel for the pressing want opens, and happiness does not rise.
			Assert.Equal(want == "eat", tips._panel_obj_eat.activeSelf);
			Assert.Equal(want == "sleep", tips._panel_obj_sleep.activeSelf);
			Assert.True(Value("S_happy") <= happy);
		}

		// Her moods: what she idles in when nothing plays
		[Theory]
		[InlineData(80, 80, 80, "idle_0", "v_idle_0")]
		[InlineData(10, 80, 80, "wanteat_0", null)]
		[InlineData(80, 10, 80, "wantsleep_0", null)]
		[InlineData(80, 80, 10, "nothappy_0", "v_nothappy")]
		public void WhenNothingPlaysSheIdlesInHerMood(float hunger, float sleep, float happy, string clip, string voice)
		{
			Room("LivingRoom_Scene");
			Mood(hunger, sleep, happy);
			var pet = Pet();
			Add<GLIptController>("GLIptController");
			// 45 frames give the status controller and the idle choice time to settle before
			// anything is checked.
			Step(45);

			Assert.StartsWith(clip, Clip(pet));
			var src = pet.GetComponent<AudioSource>();
			// A null voice means the mood idles silently, so no audio may be playing.
			Assert.Equal(voice != null, src.isPlaying);
			if (voice != null) Assert.StartsWith(voice, src.clip.name);
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData("sofa", "sit_0")]
		[InlineData("sleep", "liedown_0")]
		[InlineData("move", "walk_00")]
		public void OnTheSofaAsleepOrMovingSheKeepsThatIdle(string state, string clip)
		{
			Room("LivingRoom_Scene");
			// The flags are set before the pet exists, so her first idle already follows them.
			if (state == "sofa") DALPetInfo.SetSitSoFa(true);
			if (state == "sleep") DALPetInfo.SetSleeping(true);
			if (state == "move") DALPetInfo.SetMoving(true);
			var pet = Pet();
			Add<GLIptController>("GLIptController");
			Step(45);
			Assert.StartsWith(clip, Clip(pet));
		}

		// Props: a tap plays one of their sounds
		[Fact]
		public void TappingAPropPlaysOneOfItsSounds()
		{
			Room("LivingRoom_Scene");
			Add<GLIptController>("GLIptController");
			var tv = Add<AudioHotSpot>("AudioHotSpot_tv");
			tv.AudioNames = new[] { "v_wave" };
			Step();

			// The sound starts on Began, while the finger is still down.
			Touch(TouchPhase.Began, Vector2.zero, tv.GetComponent<Collider>());
			var src = tv.GetComponent<AudioSource>();
			Assert.True(src.isPlaying);
			Assert.Equal("v_wave", src.clip.name);
			Assert.True(AudioHotSpot.IsAnyHotSpotPlaying());

			Touch(TouchPhase.Ended, Vector2.zero);
			// After Ended, with nothing queued, and 35 more frames, no hot spot is playing any
			// longer.
			Step(35);
			Assert.False(AudioHotSpot.IsAnyHotSpotPlaying());
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData("record", false, false, null)]
		[InlineData("play", false, false, null)]
		[InlineData("none", false, true, "v_wave")]
		[InlineData("none", true, true, "v_clean")]
		public void APropPlaysOnlyWhenTheMicAndItsOwnSoundAllow(string mic, bool immediate, bool playing, string heard)
		{
			Room("LivingRoom_Scene");
			var m = Add<GLMicController>("Mic");
			// The record and play calls below act on the real mic.
			m._dbgMode = false;
			if (mic != "none") m.MStartRecord();
			if (mic == "play") m.MStartPlay();
			var hs = Add<AudioHotSpot>("AudioHotSpot_tv");
			hs.Immidiate = immediate;
			hs.AudioNames = new[] { "v_wave" };
			Step();

			// When playing is set, the first Play starts v_wave; the second Play with v_clean is
			// heard only when Immidiate is true.
			if (playing) { hs.Play(); hs.AudioNames = new[] { "v_clean" }; }
			hs.Play();

			// While the mic records or plays, no clip gets assigned and the name stays null.
			Assert.Equal(heard, hs.GetComponent<AudioSource>().clip?.name);
		}

		// Walking: a tap on the floor or a sofa
		[Fact]
		public void ATapOnTheFloorWalksHerThereAndSheIdlesOnArrival()
		{
			var cam = Room("LivingRoom_Scene");
			var gm = Walker(cam);
			var floor = Thing("AudioHotSpot_livingground");
			Step();

			Touch(TouchPhase.Began, new Vector2(100, 100));
			Touch(TouchPhase.Ended, new Vector2(100, 100), floor, new Vector3(2, 0, 0));
			Assert.True(DALPetInfo.IsMoving());
			Assert.Equal("walk_00", Clip(gm));
			Assert.NotNull(gm.GetComponent<iTween>());
			// The agent heads for the exact hit point on the floor.
			Assert.Equal(new Vector3(2, 0, 0), gm.GetComponent<NavMeshAgent>().destination);

			// Within 30 frames she reaches the point to within 0.1, stops and idles, and the
			// camera has moved closer to the origin than its (0, 1, -10) start.
			Step(30);
			Assert.False(DALPetInfo.IsMoving());
			Assert.True(Vector3.Distance(new Vector3(2, 0, 0), gm.transform.position) < 0.1f);
			Assert.StartsWith("idle_0", Clip(gm));
			Assert.True(gm.GetComponent<NavMeshAgent>().isStopped);
			Assert.True(Vector3.Distance(cam.transform.position, Vector3.zero) < Vector3.Distance(new Vector3(0, 1, -10), Vector3.zero));

			// A tap on a HUD widget is the UI's: she stays.
			var widget = Thing("Button");
			// A collider on layer 5 counts as a HUD widget: UICamera records it as its last hit
			// and she is not set moving.
			widget.gameObject.layer = UiLayer;
			Touch(TouchPhase.Began, new Vector2(100, 100));
			Touch(TouchPhase.Ended, new Vector2(100, 100), widget);
			Assert.Same(widget, UICamera.lastHit.collider);
			Assert.False(DALPetInfo.IsMoving());
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void ATapOnASofaWalksHerToItAndSitsHerDown()
		{
			var cam = Room("LivingRoom_Scene");
			var gm = Walker(cam);
			var sofa = Thing("AudioHotSpot_sofa1", new Vector3(1, 0, 2));
			Step();

			Touch(TouchPhase.Began, Vector2.zero);
			Touch(TouchPhase.Ended, Vector2.zero, sofa);
			Assert.True(DALPetInfo.IsMoving());
			// The destination is sofa point 0 at (1, 0, 1), not the sofa collider at (1, 0, 2).
			Assert.Equal(new Vector3(1, 0, 1), gm.GetComponent<NavMeshAgent>().destination);

			// After 80 frames she is seated on that point and the camera has moved toward (-0.35,
			// 0, -4.5).
			Step(80);
			Assert.False(DALPetInfo.IsMoving());
			Assert.True(DALPetInfo.IsSitSoFa());
			Assert.Equal(new Vector3(1, 0, 1), gm.transform.position);
			Assert.StartsWith("sit_0", Clip(gm));
			var target = new Vector3(-0.35f, 0, -4.5f);
			Assert.True(Vector3.Distance(cam.transform.position, target) < Vector3.Distance(new Vector3(0, 1, -10), target));
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData(100, 0, 1, "kick_25")]
		[InlineData(-100, 0, 1, "kick_21")]
		[InlineData(0, 100, 1, "jump_10")]
		[InlineData(0, -100, 1, "pose_00")]
		[InlineData(0, -100, 2, "pose_01")]
		public void ASwipePlaysItsTrick(int dx, int dy, int times, string clip)
		{
			var cam = Room("LivingRoom_Scene");
			var gm = Walker(cam);
			Step();
			// Each swipe moves 100 pixels along one axis: right gives kick_25, left kick_21, up
			// jump_10, and down gives pose_00, with a second swipe down giving pose_01.
			var from = new Vector2(300, 300);
			for (int i = 0; i < times; i++)
			{
				Touch(TouchPhase.Began, from);
				Touch(TouchPhase.Ended, from + new Vector2(dx, dy));
			}
			Assert.Equal(clip, Clip(gm));
			// A swipe never starts a walk.
			Assert.False(DALPetInfo.IsMoving());
		}

		// The animation browser
		[Fact]
		public void TheBrowserStepsThroughHerAnimationsAndRevealsItsMenus()
		{
			Room("LivingRoom_Scene");
			var pet = Pet();
			var (menu, up3) = Browser(pet);
			var move = Add<ChartMenuMove>("ChartMenuMove");
			move._hs_up3 = new GameObject("move_up3");
			move._hs_up3.AddComponent<TweenPosition>().to = new Vector3(0, 20, 0);
			move._hs_up5 = new GameObject("move_up5");
			move._hs_up5.transform.localPosition = new Vector3(-40, 0, 0);
			Step();
			// All four menu parts start hidden and are revealed within 45 frames.
			Assert.False(up3.activeSelf || menu._hs_up5.activeSelf || move._hs_up3.activeSelf || move._hs_up5.activeSelf);

			Step(45);
			Assert.True(menu._hs_up5.activeSelf && move._hs_up5.activeSelf);
			// The x of 30 comes from hs_up5, while y 10 and z 5 are where the tween ends; the move
			// menu likewise gives (-40, 20, 0).
			Assert.Equal(new Vector3(30, 10, 5), up3.transform.localPosition);
			Assert.Equal(new Vector3(-40, 20, 0), move._hs_up3.transform.localPosition);

			var voice = pet.GetComponent<AudioSource>();
			// Right moves from clip 0 to clip 1, left goes back to 0, and a second left wraps
			// around to the last clip, 2.
			menu.BUttonRight();
			Assert.Equal("dance_01", Clip(pet));
			Assert.Equal("liedown_01", voice.clip.name);
			menu.ButtonLeft();
			Assert.Equal("dance_00", Clip(pet));
			menu.ButtonLeft();
			Assert.Equal("dance_02", Clip(pet));
			Assert.Equal("eat_end", voice.clip.name);
			Assert.Empty(Exceptions);
		}

		// Small timed effects and UI helpers
		[Fact]
		public void TimedEffectsFadeCycleGlitterAndExpire()
		{
			var fade = Add<FadeIn>("Fade");
			var kept = Add<FadeIn>("Kept");
			kept.AutoDestroy = false;
			var screen = Add<ScreenAnimation>("Screen");
			screen._meshrender = screen.gameObject.AddComponent<MeshRenderer>();
			screen._screene_texture = new[] { new Texture2D(2, 2), new Texture2D(4, 4) };
			var glitter = Add<SpecularGlitter>("Glitter");
			glitter.gameObject.AddComponent<MeshRenderer>();
			var temp = Add<DestroyWithTime>("Temp");

			// Two one-second frames: the fade is at half alpha and the screen still shows its
			// first texture.
			Step(1, 1f);
			Step(1, 1f);
			Assert.Equal(0.5f, GUI.color.a, 3);
			Assert.Same(screen._screene_texture[0], screen._meshrender.material.mainTexture);
			float shine = glitter.GlitterMaterial.GetFloat("_Shininess");
			Assert.InRange(shine, 0f, 0.5f);
			// Shininess is |sin(Offset + Time.time)| × 0.5, so it stays within 0 to 0.5.
			Assert.Equal(Mathf.Abs(Mathf.Sin(glitter.Offset + Time.time)) * 0.5f, shine, 4);
			Assert.True(temp != null);

			// After four seconds the self-destroying fade and the timed object are gone, the kept
			// fade reports Done, the screen has moved to its second texture and the shine has
			// changed.
			Step(1, 1f);
			Step(1, 1f);
			Assert.True(fade == null);
			Assert.True(kept != null && kept.Done);
			Assert.Same(screen._screene_texture[1], screen._meshrender.material.mainTexture);
			Assert.NotEqual(shine, glitter.GlitterMaterial.GetFloat("_Shininess"));
			Assert.True(temp == null);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void UiHelpersSetWhatTheyServe()
		{
			var panel = Add<ButtonSprite2Normal>("Panel");
			var btn = Add<UIButton>("Btn");
			btn.transform.parent = panel.transform;
			btn.normalSprite = "btn_up";

			var oldOrient = Screen.orientation;
			Screen.orientation = ScreenOrientation.Portrait;
			var orient = Add<PhoneOrientChanger>("Orient");
			// The orientation switches to landscape as soon as the changer is added.
			Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);

			int w = Screen.width, h = Screen.height;
			// The screen is set to 1000×800 and a source of size 4 shows 8 units high by 10 wide,
			// so a box from (-3, 2) to (1, -2) starts at x 0.2 and y 0.25, and is 0.4 wide and 0.5
			// high.
			Screen.width = 1000; Screen.height = 800;
			var source = Add<Camera>("Source");
			source.orthographic = true; source.orthographicSize = 4;
			var vp = Add<UIViewport>("Viewport");
			vp.sourceCamera = source;
			vp.topLeft = new GameObject("tl").transform; vp.topLeft.position = new Vector3(-3, 2, 1);
			vp.bottomRight = new GameObject("br").transform; vp.bottomRight.position = new Vector3(1, -2, 1);
			Step();
			var cam = vp.GetComponent<Camera>();
			var r = cam.rect;
			// The real screen size is restored before the assertions, so a failed assertion cannot
			// leave it changed.
			Screen.width = w; Screen.height = h;

			// Each button sprite state is set to the normal sprite.
			Assert.Equal("btn_up", btn.pressedSprite);
			Assert.Equal("btn_up", btn.hoverSprite);
			Assert.Equal("btn_up", btn.disabledSprite);
			Assert.Equal(0.2f, r.x, 3); Assert.Equal(0.25f, r.y, 3); Assert.Equal(0.4f, r.width, 3); Assert.Equal(0.5f, r.height, 3);
			Assert.Equal(0.5f, cam.orthographicSize, 3);
			vp.topLeft.gameObject.SetActive(false);
			Step();
			// With a corner disabled, the viewport camera turns off.
			Assert.False(cam.enabled);

			Object.Destroy(orient.gameObject);
			Step();
			// Destroying the changer restores the portrait orientation it found.
			Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
			Screen.orientation = oldOrient;

			var ui = Add<UIController>("UI");
			var box = new GameObject("Box");
			// The box starts active, so the toggle switches it off and SetEnable switches it back
			// on.
			ui.SetEnableOrDisable(box);
			Assert.False(box.activeSelf);
			ui.SetEnable(box);
			Assert.True(box.activeSelf);
			Assert.Empty(Exceptions);
		}
	}
}
