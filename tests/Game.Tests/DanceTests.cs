/*
 * Builds Dance_Scene object by object in Build, wiring each component as the game reads it, then
 * drives rounds through DancePanelBegin, the pad buttons and frame steps. It checks DanceControl's
 * states, scores, grades, coins, tutorial and camera. The song argument sets the length of all
 * three music clips, which fixes when a round reaches its end states. StepUntil and HitIn turn the
 * timed flow into waits: wait for arrows, press the shown pads, wait for the top bar's zone, then
 * beat. Most tests first set DanceHow to 0 so the tutorial stays off; the tutorial test deletes it
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DAL;
using UnityEngine;
using Xunit;
using State = DanceControl.DanceState;
using Zone = TopProgress.TopProgressState;

namespace Game.Tests
{
	public class DanceTests : GameTest
	{
		// Dance_Scene's objects, wired as the scene wires them.
		sealed class Scene
		{
			/// <summary>
			/// Handles the tests keep after Build returns; the components hold their own references
			/// to one another.
			/// </summary>
			public DanceControl Control; public DancePanelBegin Begin; public DancePanelSet Set; public DanceHowToPlay How;
			public DancePanelReadyToDance Ready; public DanceButtonControl Pads; public DanceProgressControl Progress;
			public TopProgress Top; public DownProgress Down; public DancePanelShowEffect Effect; public DancePanelEnd End;
			public Animator Girl; public GameObject Camera; public Transform View, Hand; public DanceMusic[] Rows;
		}

		/// <summary>
		/// Each new object is parented under the given component, so the hierarchy follows the
		/// wiring.
		/// </summary>
		static T Make<T>(Component parent, string name) where T : Component
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.AddComponent<T>();
		}

		static Transform Point(Component parent, string name, Vector3 at)
		{
			var t = new GameObject(name).transform;
			t.parent = parent.transform;
			t.position = at;
			return t;
		}

		static UILabel L(Component parent, string name) => Make<UILabel>(parent, name);
		/// <summary>
		/// At 100 samples per second the clip lasts exactly the given seconds; for example, 20 s
		/// becomes 2000 samples.
		/// </summary>
		static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 100), 1, 100, false);
		/// <summary>
		/// The UIButton sits on an object that already has a UISprite, so tests can read its
		/// normalSprite.
		/// </summary>
		static UIButton Button(Component parent, string name) => Make<UISprite>(parent, name).gameObject.AddComponent<UIButton>();

		/// <summary>
		/// Deactivates the object and returns the same component, so panels that must start hidden
		/// can be built and deactivated inline.
		/// </summary>
		static T Off<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }

		static Scene Build(float song = 20f)
		{
			var s = new Scene();
			var root = new GameObject("Dance_Scene").transform;
			// The root stays inactive during wiring, and SetActive(true) at the end wakes every
			// component with its references set; the closing Step runs their first frame.
			root.gameObject.SetActive(false);
			var c = s.Control = Make<DanceControl>(root, "DanceControl");

			var cam = Make<Camera>(root, "Main Camera");
			cam.gameObject.tag = "MainCamera";
			cam.transform.position = new Vector3(0, 1, -5);
			cam.gameObject.AddComponent<Animator>();
			// View at (3,2,1) is the switcher's only viewpoint. The camera test expects the camera
			// there during the dance and back at (0,1,-5) otherwise.
			s.View = Point(root, "View", new Vector3(3, 2, 1));
			cam.gameObject.AddComponent<CameraSwitcher>().Viewpoints = new[] { s.View };
			s.Camera = cam.gameObject;
			Make<Camera>(root, "UICamera").gameObject.AddComponent<UICamera>();
			(c._dancecameracontrol = Make<DanceCameraControl>(root, "DanceCameraControl"))._maincamera = cam.gameObject;

			var girl = c._dancegirl = Make<DanceGirl>(root, "Girl");
			s.Girl = girl._dancegirl = girl.gameObject.AddComponent<Animator>();
			var snd = c._dancesoundmanager = Make<DanceSoundManager>(root, "DanceSoundManager");
			snd._dancecontrol = c;
			snd._musicsources = snd.gameObject.AddComponent<AudioSource>();
			snd._soundsourece = Make<AudioSource>(snd, "Effects");
			// Three songs of the same length, one per music tag 0 to 2.
			snd._BgMusic = new[] { Clip("song1", song), Clip("song2", song), Clip("song3", song) };
			snd._begingready = Clip("ready", 2);
			snd._endready = Clip("end", 2);

			var how = s.How = Make<DanceHowToPlay>(root, "DanceHowToPlay");
			how._positon1 = Point(how, "P1", new Vector3(1, 0, 0));
			how._positon2 = Point(how, "P2", new Vector3(2, 0, 0));
			how._positon3 = Point(how, "P3", new Vector3(3, 0, 0));
			s.Hand = how._panshouzhi = Point(how, "Hand", Vector3.zero);
			s.Hand.gameObject.SetActive(false);
			how._uparrow = Make<Animation>(how, "UpArrow").transform;
			how._throw = Make<Animation>(how, "Throw").transform;
			how._animation = new AnimationClip { name = "UpHint" };
			how._lastanimation = new AnimationClip { name = "UpHit" };

			var pb = c._panelbegin = s.Begin = Make<DancePanelBegin>(root, "DancePanelBegin");
			pb._dancecontrol = c; pb._dancehowtoplay = how;
			pb._music_name = L(pb, "Music");
			(pb._difficult = L(pb, "Difficulty")).gameObject.AddComponent<I2.Loc.Localize>();
			pb._star1 = Make<UISprite>(pb, "Star1"); pb._star2 = Make<UISprite>(pb, "Star2"); pb._star3 = Make<UISprite>(pb, "Star3");

			var set = pb._dancepanelset = s.Set = Off(Make<DancePanelSet>(root, "DancePanelSet"));
			set._dancecontrol = c;
			(set._difficulty = L(set, "Difficulty")).gameObject.AddComponent<I2.Loc.Localize>();
			set._star1 = Button(set, "1"); set._star2 = Button(set, "2"); set._star3 = Button(set, "3");
			// Rows[i] is the row for music tag i, which the settings test uses for tags 0 and 2.
			s.Rows = set._dancemuisc_list = Enumerable.Range(1, 3).Select(i =>
			{
				var row = Make<DanceMusic>(set, i.ToString());
				row.gameObject.AddComponent<TweenScale>().enabled = false;
				row._label_name = L(row, "Name"); row._label_bpm = L(row, "Bpm"); row._label_time = L(row, "Time");
				return row;
			}).ToArray();

			var toReady = c._dancepanelbegin = Off(Make<DancePanelBeginToReady>(root, "DancePanelBeginToReady"));
			toReady._dancecontrol = c;
			var fade = (toReady._panel_bg = Make<UISprite>(toReady, "Bg").gameObject).AddComponent<TweenAlpha>();
			fade.enabled = false;
			// The fade's finish calls EndAnimation on the begin-to-ready panel.
			EventDelegate.Add(fade.onFinished, toReady.EndAnimation);

			var ready = c._dancepanelready = s.Ready = Off(Make<DancePanelReadyToDance>(root, "DancePanelReadyToDance"));
			ready._dancecontrol = c; ready._label = L(ready, "Count");

			var pc = c._danceprogresscontrol = s.Progress = Make<DanceProgressControl>(root, "DanceProgressControl");
			pc._dancecontrol = c; pc._dancehowtoplay = how;
			var top = pc._topprogress = s.Top = Make<TopProgress>(pc, "TopProgress");
			top._danceprogresscontrol = pc; top._dancehowtoplay = how; top._dancecontrol = c;
			top._slider = Make<UISlider>(top, "Bar"); top._musicpro = Make<UISlider>(top, "Song");
			top._musicname = L(top, "Name"); top._muisctime = L(top, "Time"); top._fraction = L(top, "Score");
			var down = pc._downprogress = s.Down = Make<DownProgress>(pc, "DownProgress");
			// Combination n-1 holds n arrows, so _current_tag + 1 is the length of the sequence on
			// screen, as the sequence test records.
			down._arrowcombination = Enumerable.Range(1, 7).Select(n =>
			{
				var combo = Make<ArrowCombination>(down, "Arrows" + n);
				combo._arrowcombination = Enumerable.Range(0, n).Select(i =>
				{
					var arrow = Make<Arrow>(combo, "Arrow" + i);
					arrow.gameObject.AddComponent<UISprite>();
					arrow.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "ArrowHit" };
					return arrow;
				}).ToArray();
				return combo;
			}).ToArray();

			var pads = c._dancebuttoncontrol = s.Pads = Make<DanceButtonControl>(root, "DanceButtonControl");
			pads._danceprogresscontrol = pc; pads._dancehowtoplay = how; pads._dancecontrol = c;
			pads._clipup = Clip("up", .2f); pads._clipdown = Clip("down", .2f); pads._clipleft = Clip("left", .2f);
			pads._clipright = Clip("right", .2f); pads._beat = Clip("beat", .2f);
			// The camera button starts on "Camera_1"; the camera test expects it to flip to
			// "Camera_2" and back.
			pads._buttoncamera = Button(pads, "Camera");
			pads._buttoncamera.normalSprite = "Camera_1";

			var fx = c._dancepanelshoweffect = s.Effect = Make<DancePanelShowEffect>(root, "DancePanelShowEffect");
			fx._dancecontrol = c; fx._clipmiss = Clip("miss", .5f);
			fx._head_position = Point(girl, "Head", new Vector3(0, 1.6f, 0)).gameObject;
			fx._head_combo_position = Point(girl, "HeadCombo", new Vector3(0, 1.9f, 0)).gameObject;
			// Each judgement label starts hidden with a disabled fade whose finish calls the given
			// handler. Perfect, Great, Good and Miss call EndAnimation, and Combo calls
			// EndComboAnimation.
			DanceFontEffect Font(string name, EventDelegate.Callback done)
			{
				var f = Off(Make<DanceFontEffect>(fx, name));
				f._label = f.gameObject.AddComponent<UILabel>();
				var a = f.gameObject.AddComponent<TweenAlpha>();
				a.enabled = false;
				EventDelegate.Add(a.onFinished, done);
				f.gameObject.AddComponent<TweenScale>().enabled = false;
				return f;
			}
			fx._effect_perfect = Font("Perfect", fx.EndAnimation); fx._effect_great = Font("Great", fx.EndAnimation);
			fx._effect_good = Font("Good", fx.EndAnimation); fx._effect_miss = Font("Miss", fx.EndAnimation);
			fx._effect_combo = Font("Combo", fx.EndComboAnimation);

			var end = c._panelend = s.End = Make<DancePanelEnd>(root, "DancePanelEnd");
			end._dancecontrol = c;
			end._perfect = L(end, "Perfect"); end._good = L(end, "Good"); end._great = L(end, "Great"); end._miss = L(end, "Miss");
			end._combo = L(end, "Combo"); end._coin = L(end, "Coin"); end._fraction = L(end, "Score");
			end._musicname = L(end, "Music"); end._user_name = L(end, "Name"); end._reting = Make<UISprite>(end, "Grade");

			root.gameObject.SetActive(true);
			Step();
			return s;
		}

		/// <summary>
		/// Steps up to maxFrames frames and stops as soon as done holds. done is checked once more
		/// at the end, so a condition first reached on the last frame still counts.
		/// </summary>
		static bool StepUntil(Func<bool> done, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames && !done(); i++) Step();
			return done();
		}

		/// <summary>
		/// PanelBegin starts the lead-in; StepUntil asserts the Dance state is reached within the
		/// frame limit.
		/// </summary>
		static void StartDance(Scene s)
		{
			s.Begin.PanelBegin();
			Assert.True(StepUntil(() => s.Control.GetCurrentState() == State.Dance));
		}

		/// <summary>
		/// _current_tag picks the active combination among the seven.
		/// </summary>
		static Arrow[] ShownArrows(Scene s) => s.Down._arrowcombination[s.Down._current_tag]._arrowcombination;
		static string Sprite(Arrow a) => a.GetComponent<UISprite>().spriteName;

		/// <summary>
		/// Maps each arrow sprite to its pad; any sprite other than up, down or left is pressed as
		/// right.
		/// </summary>
		static void PressShownArrows(Scene s)
		{
			foreach (var a in ShownArrows(s))
			{
				switch (Sprite(a))
				{
					case "arrow_up": s.Pads.ButtonUp(); break;
					case "arrow_down": s.Pads.ButtonDown(); break;
					case "arrow_left": s.Pads.ButtonLeft(); break;
					default: s.Pads.ButtonRight(); break;
				}
			}
		}

		/// <summary>
		/// Clears the shown sequence, then beats once the top bar is in the zone.
		/// BeatScoresByTheBarsZoneAndMissesOutsideIt pins the points: Good 5, Great 10, Perfect 20,
		/// and Normal 0 with a miss.
		/// </summary>
		static void HitIn(Scene s, Zone zone)
		{
			Assert.True(StepUntil(() => s.Progress.GetArrowIsShow()));
			PressShownArrows(s);
			Assert.True(StepUntil(() => s.Top.GetCurrentProgressState() == zone));
			s.Pads.ButtonBeat();
		}

		/// <summary>
		/// null when the effect object is inactive, which tells a hidden label from a shown one.
		/// </summary>
		static string Shown(DanceFontEffect f) => f.gameObject.activeSelf ? f._label.text : null;

		[Fact]
		public void ARoundCountsDownJudgesBeatsAndPaysByGrade()
		{
			PlayerPrefs.SetInt("DanceHow", 0);
			var s = Build(20f);
			Assert.Equal(State.DanceBegin, s.Control.GetCurrentState());
			Assert.True(s.Begin.gameObject.activeSelf);
			var effects = s.Control._dancesoundmanager._soundsourece;

			// The ready sound starts on the effects source as soon as PanelBegin runs.
			s.Begin.PanelBegin();
			Assert.True(effects.isPlaying);
			var count = new List<string>();
			float ready = Time.time;
			// Records each new non-empty countdown text until Dance begins. The lead-in shows 3,
			// 2, 1, Go and lasts 14 to 14.2 s.
			StepUntil(() =>
			{
				string t = s.Ready._label.text;
				if (t != "" && count.LastOrDefault() != t) count.Add(t);
				return s.Control.GetCurrentState() == State.Dance;
			});
			Assert.Equal(new[] { "3", "2", "1", "Go" }, count);
			Assert.InRange(Time.time - ready, 14f, 14.2f);
			Assert.Contains("DanceReady", s.Girl.triggers);
			Assert.True(s.Pads.gameObject.activeSelf && s.Progress.gameObject.activeSelf);
			float dance = Time.time;

			// A Perfect hit scores 20 and shows X1 on the perfect label; the combo label shows X1
			// one frame later.
			HitIn(s, Zone.Perfect);
			Assert.Equal(20, s.Control.GetCurrentFraction());
			Assert.Equal("X1", Shown(s.Effect._effect_perfect));
			Step();
			Assert.Equal("X1", Shown(s.Effect._effect_combo));

			// The second, two-arrow sequence is beaten with no pad pressed. That counts as a miss,
			// fires "Miss" on the girl and shows the miss label.
			Assert.True(StepUntil(() => s.Progress.GetArrowIsShow()));
			Assert.Equal(1, s.Down._current_tag);
			s.Pads.ButtonBeat();
			Assert.Equal("Miss", s.Girl.triggers.Last());
			Assert.Equal("X1", Shown(s.Effect._effect_miss));

			// Great adds 10, for 30 in all, and combo shows X1 again after the miss.
			HitIn(s, Zone.Great);
			Assert.Equal(30, s.Control.GetCurrentFraction());
			Step();
			Assert.Equal("X1", Shown(s.Effect._effect_combo));

			// With a 20 s song, DanceEndReady comes about 19 s after the dance began and DanceEnd
			// about 24 s after.
			int coins = DALPetExp.GetCoinCount();
			Assert.True(StepUntil(() => s.Control.GetCurrentState() == State.DanceEndReady));
			Assert.InRange(Time.time - dance, 19f, 19.1f);
			Assert.True(StepUntil(() => s.Control.GetCurrentState() == State.DanceEnd));
			Assert.InRange(Time.time - dance, 24f, 24.1f);
			Assert.True(s.End.gameObject.activeSelf);
			// One perfect, one great and one miss give a best combo of 1, 30 points, grade B and
			// 40 coins on Easy; tag 0's song is "Hey Now".
			Assert.Equal(new[] { "1", "1", "1", "1", "30" },
				new[] { s.End._perfect.text, s.End._great.text, s.End._miss.text, s.End._combo.text, s.End._fraction.text });
			Assert.Equal("B", s.End._reting.spriteName);
			Assert.Equal(40, DALPetExp.GetCoinCount() - coins);
			Assert.Equal("Hey Now", s.End._musicname.text);

			// PanelBack returns to DanceBegin and swaps the end panel for the begin panel after
			// one frame.
			s.End.PanelBack();
			Step();
			Assert.Equal(State.DanceBegin, s.Control.GetCurrentState());
			Assert.True(s.Begin.gameObject.activeSelf);
			Assert.False(s.End.gameObject.activeSelf);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void SettingsAreStagedUntilSureAndCloseDropsThem()
		{
			PlayerPrefs.SetInt("DanceHow", 0);
			var s = Build();
			// Choices in the set panel change only its own display; Close drops them, so the
			// control keeps Easy and tag 0.
			s.Begin.PanelSet();
			Assert.True(s.Set.gameObject.activeSelf);
			s.Set.SetDifficulty(s.Set._star3.gameObject);
			s.Set.SetMusic(s.Rows[1].gameObject);
			Assert.Equal("Hard", s.Set._difficulty.GetComponent<I2.Loc.Localize>().Term);
			Assert.Equal("star_1", s.Set._star3.normalSprite);
			Assert.Equal(Color.yellow, s.Rows[1]._label_name.color);
			Assert.Equal(Color.white, s.Rows[0]._label_name.color);
			s.Set.Close();
			Assert.False(s.Set.gameObject.activeSelf);
			Assert.Equal(DanceControl.DanceDifficulty.Easy, s.Control.GetCurrentDifficulty());
			Assert.Equal(0, s.Control.GetCurrentMusicTag());

			// Reopening shows the committed Easy and row 0 again. Sure commits Normal and tag 2,
			// then refreshes the begin panel's song name, localized difficulty and star sprites.
			s.Begin.PanelSet();
			Assert.Equal("Easy", s.Set._difficulty.GetComponent<I2.Loc.Localize>().Term);
			Assert.Equal(Color.yellow, s.Rows[0]._label_name.color);
			s.Set.SetDifficulty(s.Set._star2.gameObject);
			s.Set.SetMusic(s.Rows[2].gameObject);
			s.Set.Sure();
			Assert.Equal(DanceControl.DanceDifficulty.Normal, s.Control.GetCurrentDifficulty());
			Assert.Equal(2, s.Control.GetCurrentMusicTag());
			Assert.Equal("Beat Your Competition", s.Begin._music_name.text);
			Assert.Equal(I2.Loc.LocalizationManager.GetTermTranslation("Normal"), s.Begin._difficult.text);
			Assert.NotEqual("", s.Begin._difficult.text);
			Assert.Equal(new[] { "star_1", "star_1", "star_2" },
				new[] { s.Begin._star1.spriteName, s.Begin._star2.spriteName, s.Begin._star3.spriteName });
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void TutorialRunsItsThreeStepsOnceThenNeverAgain()
		{
			// With no DanceHow key the tutorial runs: after 16 frames the hand points at P1, and
			// the settings panel refuses to open.
			PlayerPrefs.DeleteKey("DanceHow");
			var s = Build();
			Step(16);
			Assert.True(s.Hand.gameObject.activeSelf);
			Assert.Equal(s.How._positon1.position, s.Hand.position);
			s.Begin.PanelSet();
			Assert.False(s.Set.gameObject.activeSelf);

			StartDance(s);
			// In step 2 the top bar stays frozen and the only arrow is up. The wrong pad and a
			// beat are ignored without a miss, and only Up marks the arrow "arrow_up_1".
			Assert.True(StepUntil(() => s.How.GetIsStep2()));
			float frozen = s.Top._slider.value;
			Step(30);
			Assert.Equal(frozen, s.Top._slider.value);
			Arrow arrow = ShownArrows(s)[0];
			Assert.Equal("arrow_up", Sprite(arrow));
			s.Pads.ButtonDown();
			s.Pads.ButtonBeat();
			Assert.Equal("arrow_up", Sprite(arrow));
			Assert.Equal(0, s.Control.GetMaxMiss());
			s.Pads.ButtonUp();
			Assert.Equal("arrow_up_1", Sprite(arrow));

			// Step 3 moves the hand to P3. The beat ends the tutorial, stores DanceHow as 0 and
			// scores 20.
			Assert.True(StepUntil(() => s.How.GetIsStep3()));
			Assert.Equal(s.How._positon3.position, s.Hand.position);
			s.Pads.ButtonBeat();
			Assert.False(s.How.GetIsShowHowToPlay());
			Assert.Equal(0, PlayerPrefs.GetInt("DanceHow", 1));
			Assert.Equal(20, s.Control.GetCurrentFraction());

			// A new run built after the tutorial reads DanceHow 0, so no tutorial and no hand
			// appear.
			EngineLoop.Reset();
			s = Build();
			Step(30);
			Assert.False(s.How.GetIsShowHowToPlay());
			Assert.False(s.Hand.gameObject.activeSelf);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void CameraFollowsTheDanceAndItsButton()
		{
			PlayerPrefs.SetInt("DanceHow", 0);
			var s = Build();
			Vector3 home = s.Camera.transform.position;
			var animator = s.Camera.GetComponent<Animator>();
			var switcher = s.Camera.GetComponent<CameraSwitcher>();
			s.Begin.PanelBegin();
			// 46 frames into the lead-in the camera's animator has fired CameraReady, and the
			// switcher is still off.
			Step(46);
			Assert.Equal("CameraReady", animator.triggers.Last());
			Assert.True(animator.enabled);
			Assert.False(switcher.enabled);

			Assert.True(StepUntil(() => s.Control.GetCurrentState() == State.Dance));
			// One frame into the dance the animator is off and the camera sits on View.
			Step();
			Assert.False(animator.enabled);
			Assert.Equal(s.View.position, s.Camera.transform.position);
			// The camera button toggles: "Camera_2" puts the camera back home, and a second press
			// restores "Camera_1" and View after a frame.
			s.Pads.ButtonCamera();
			Assert.Equal("Camera_2", s.Pads._buttoncamera.normalSprite);
			Assert.False(switcher.enabled);
			Assert.Equal(home, s.Camera.transform.position);
			s.Pads.ButtonCamera();
			Step();
			Assert.Equal("Camera_1", s.Pads._buttoncamera.normalSprite);
			Assert.Equal(s.View.position, s.Camera.transform.position);

			// At DanceEndReady the switcher is off and the camera is home again.
			Assert.True(StepUntil(() => s.Control.GetCurrentState() == State.DanceEndReady));
			Assert.False(switcher.enabled);
			Assert.Equal(home, s.Camera.transform.position);
			Assert.Empty(Exceptions);
		}
		[Theory]
		[InlineData(Zone.Good, 5)]
		[InlineData(Zone.Great, 10)]
		[InlineData(Zone.Perfect, 20)]
		[InlineData(Zone.Normal, 0)]
		public void BeatScoresByTheBarsZoneAndMissesOutsideIt(Zone zone, int points)
		{
			PlayerPrefs.SetInt("DanceHow", 0);
			var s = Build();
			StartDance(s);
			HitIn(s, zone);
			Assert.Equal(points, s.Control.GetCurrentFraction());
			Assert.Equal(points == 0 ? 1 : 0, s.Control.GetMaxMiss());
			Assert.Equal(points == 0 ? 0 : 1, s.Control.GetMaxCombo());
			Assert.Empty(Exceptions);
		}

		/// <summary>
		/// A 40 s song leaves time for the next sequence. After a wrong pad the arrow's sprite is
		/// unchanged, and the sequence stays until the bar tops out. That counts as one miss and
		/// hides the arrows; the next arrows come 2 to 2.1 s later.
		/// </summary>
		[Fact]
		public void AWrongPadIsIgnoredAndASequenceLeftWhenTheBarTopsOutMisses()
		{
			PlayerPrefs.SetInt("DanceHow", 0);
			var s = Build(40f);
			StartDance(s);
			Assert.True(StepUntil(() => s.Progress.GetArrowIsShow()));
			Arrow arrow = ShownArrows(s)[0];
			string shown = Sprite(arrow);
			if (shown == "arrow_up") s.Pads.ButtonDown(); else s.Pads.ButtonUp();
			Assert.Equal(shown, Sprite(arrow));
			Assert.True(StepUntil(() => s.Control.GetMaxMiss() == 1));
			float missed = Time.time;
			Assert.Equal("Miss", s.Girl.triggers.Last());
			Assert.False(s.Progress.GetArrowIsShow());
			Assert.True(StepUntil(() => s.Progress.GetArrowIsShow()));
			Assert.InRange(Time.time - missed, 2f, 2.1f);
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData(DanceControl.DanceDifficulty.Easy, 5)]
		[InlineData(DanceControl.DanceDifficulty.Normal, 6)]
		[InlineData(DanceControl.DanceDifficulty.Hard, 7)]
		public void SequencesGrowThenVaryUpToTheDifficultysLengthUntil15sAreLeft(DanceControl.DanceDifficulty difficulty, int longest)
		{
			PlayerPrefs.SetInt("DanceHow", 0);
			// The fixed seed makes the generated sequence lengths repeat from run to run.
			UnityEngine.Random.InitState(10);
			var s = Build(70f);
			s.Control.SetCurrentDifficulty(difficulty);
			StartDance(s);
			var lengths = new List<int>();
			var left = new List<float>();
			// Each sequence is beaten unpressed, so only its length and the music time left are
			// recorded. The loop ends once no arrows appear within 90 frames.
			while (StepUntil(() => s.Progress.GetArrowIsShow(), 90))
			{
				lengths.Add(s.Down._current_tag + 1);
				left.Add(s.Control.GetMusicLength() - s.Control.GetCurrentMusicTime());
				s.Pads.ButtonBeat();
			}
			// Lengths climb 1, 2, 2, 3, 3, 4, stay at 4 or more for the next nine, and the
			// sixteenth is 1. The longest equals the difficulty's cap of 5, 6 or 7.
			Assert.Equal(new[] { 1, 2, 2, 3, 3, 4 }, lengths.Take(6));
			Assert.Equal(4, lengths.Skip(6).Take(9).Min());
			Assert.Equal(1, lengths[15]);
			Assert.Equal(longest, lengths.Max());
			// The last sequence began with under 15 s of music left and the one before with at
			// least 15 s, and the state is still Dance.
			Assert.True(left[^2] >= 15f && left[^1] < 15f);
			Assert.Equal(State.Dance, s.Control.GetCurrentState());
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData(DanceControl.DanceDifficulty.Easy, 2, "A", 50)]
		[InlineData(DanceControl.DanceDifficulty.Easy, 4, "B", 40)]
		[InlineData(DanceControl.DanceDifficulty.Easy, 5, "C", 20)]
		[InlineData(DanceControl.DanceDifficulty.Normal, 2, "A", 100)]
		[InlineData(DanceControl.DanceDifficulty.Normal, 4, "B", 80)]
		[InlineData(DanceControl.DanceDifficulty.Normal, 5, "C", 20)]
		[InlineData(DanceControl.DanceDifficulty.Hard, 2, "A", 250)]
		[InlineData(DanceControl.DanceDifficulty.Hard, 4, "B", 100)]
		[InlineData(DanceControl.DanceDifficulty.Hard, 5, "C", 20)]
		public void GradeFollowsMissesPerSequenceAndCoinsFollowGradeAndDifficulty(DanceControl.DanceDifficulty difficulty, int missesOf10, string grade, int coins)
		{
			PlayerPrefs.SetInt("DanceHow", 0);
			var s = Build();
			s.Control.SetCurrentDifficulty(difficulty);
			s.Begin.PanelBegin();
			// Ten sequences with the given misses. Entering DanceEnd directly grades the round and
			// pays the coins shown on the end panel.
			s.Control.SetCurrentAllProduct(10);
			s.Control.SetCurrentAllMiss(missesOf10);
			int before = DALPetExp.GetCoinCount();
			s.Control.SetCurrentState(State.DanceEnd);
			Assert.Equal(grade, s.End._reting.spriteName);
			Assert.Equal(coins.ToString(), s.End._coin.text);
			Assert.Equal(coins, DALPetExp.GetCoinCount() - before);
			Assert.Empty(Exceptions);
		}
	}
}
