/*
 * Tests the pet repeating what the microphone hears. A voice moves the controller from LISTEN to
 * RECORD, then to PLAY, where the recorded span plays back while the pet shows the speak clip, and
 * then back to LISTEN. The microphone is fed 10000 samples a second, and the tests check timings,
 * clip contents, a span that wraps past the ring's end, what stops her from repeating, a missing
 * device, the debug panel and ChangeVoice. The constructor turns sound on, wakes her and sets idle
 * clips to 3 s. Dispose restores the sound setting.
 */
using System;
using System.Linq;
using DAL;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Mic = GLMicController.StatusEnum;

namespace Game.Tests
{
	public class TalkBackTests : GameTest
	{
		/// <summary>
		/// This is captured when the test is constructed so that Dispose can restore it.
		/// </summary>
		readonly bool useSound = DALPetInfo.UseSound;

		public TalkBackTests()
		{
			DALPetInfo.UseSound = true;
			DALPetInfo.SetSleeping(false);
			// Idle clips last 3 s, so her 1 s idle voice leaves quiet time to listen in.
			Animation.DefaultClipLength = 3f;
		}

		public override void Dispose()
		{
			// Deactivates every AudioHotSpot so none keeps playing into the next test.
			foreach (var h in UnityEngine.Object.FindObjectsOfType<AudioHotSpot>()) h.gameObject.SetActive(false);
			DALPetInfo.UseSound = useSound;
			DALPetInfo.SetSleeping(false);
			base.Dispose();
		}

		// A room as its scene joins it: the pet, the microphone on its own object, the input controller.
		static (GLMicController, GLAniController) Room(string scene = "LivingRoom_Scene", int ringSeconds = 15)
		{
			SceneManager.LoadScene(scene);
			Step();
			var pet = Add<GLAniController>("Girl");
			var mic = Add<GLMicController>("Mic");
			// With the default 15 s ring and 10000 samples a second, the listening clip holds
			// 150000 samples.
			mic._Mic_Max_Rec_Sec = ringSeconds;
			Add<GLIptController>("GLIptController");
			return (mic, pet);
		}

		// What the microphone hears from its start: quiet, then a voice at 0.3 for the given seconds.
		static void Say(float quietSeconds, float voiceSeconds)
		{
			// At 10000 samples a second, Say(1.5f, 0.5f) queues 15000 zeros and then 5000 samples
			// of 0.3.
			Microphone.Supply(new float[(int)(quietSeconds * 10000)]);
			Microphone.Supply(Enumerable.Repeat(0.3f, (int)(voiceSeconds * 10000)).ToArray());
		}

		static bool StepUntil(Func<bool> done, int maxFrames = 300)
		{
			// The condition is checked before each frame and once more after the last frame, and
			// that final result is returned.
			for (int i = 0; i < maxFrames && !done(); i++) Step();
			return done();
		}

		static string Clip(Component c) => c.GetComponent<Animation>().playingClip;

		static float[] Head(AudioClip clip, int n)
		{
			var d = new float[n];
			clip.GetData(d, 0);
			return d;
		}

		// Talking back: she records what she hears and plays it back
		[Fact]
		public void SheRecordsWhatSheHearsAndPlaysItBack()
		{
			var (mic, pet) = Room();
			var source = mic.GetComponent<AudioSource>();
			Say(1.5f, 0.5f);

			// One frame starts listening, and its time is the reference for every timing below.
			Step();
			float heard = Time.time;
			Assert.Equal(Mic.LISTEN, mic._Status);
			Assert.Equal(150000, source.clip.samples);
			Assert.Equal(10000, source.clip.frequency);

			Assert.True(StepUntil(() => mic._Status == Mic.RECORD));
			// Recording starts when the voice arrives at 1.5 s. The extra 0.05 allows for frame
			// granularity.
			Assert.InRange(Time.time - heard, 1.5f, 1.55f);
			Assert.Equal("listen", Clip(pet));

			Assert.True(StepUntil(() => mic._Status == Mic.PLAY));
			Assert.InRange(Time.time - heard, 2.8f, 2.9f);
			Assert.True(source.isPlaying);
			Assert.Equal("speak", Clip(pet));
			// The span starts 0.5 s before the voice was heard.
			float[] d = Head(source.clip, 10000);
			// The voice begins at sample 15000 and the span at 10000, so the first 5000 samples
			// are quiet. The 4600 and 5000 bounds leave 400 samples of margin at that edge.
			Assert.All(d.Take(4600), s => Assert.Equal(0f, s));
			Assert.All(d.Skip(5000).Take(4600), s => Assert.Equal(0.3f, s));

			Assert.True(StepUntil(() => mic._Status == Mic.LISTEN));
			// 1.8 s recorded, less a third of the quiet tail.
			Assert.InRange(Time.time - heard, 4.2f, 4.4f);
			Assert.False(source.isPlaying);
			Assert.NotEqual("speak", Clip(pet));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void ASpanAcrossTheRingsEndIsJoinedAtTheClipsStart()
		{
			var (mic, _) = Room(ringSeconds: 3);
			var source = mic.GetComponent<AudioSource>();
			Say(2.8f, 0.4f);

			// The ring holds 30000 samples and the voice covers 28000 to 32000, wrapping to 2000.
			// The span starts at 23000: 5000 quiet samples, then 4000 voice samples (2000 from the
			// end and 2000 from the start), then zeros from 9000 on.
			Assert.True(StepUntil(() => mic._Status == Mic.PLAY));
			float[] d = Head(source.clip, 17000);
			Assert.All(d.Take(4600), s => Assert.Equal(0f, s));
			Assert.All(d.Skip(5000).Take(3600), s => Assert.Equal(0.3f, s));
			Assert.All(d.Skip(9400), s => Assert.Equal(0f, s));
			Assert.Empty(Exceptions);
		}

		/// <summary>
		/// Sets up one blocker: sleep, sound off, a playing hot spot, or a touch that begins and
		/// ends on a TouchSpot collider with a queued hit. Any other string, such as the empty one
		/// used for AR_Scene, sets nothing.
		/// </summary>
		static void Stand(string blocker)
		{
			switch (blocker)
			{
				case "asleep": DALPetInfo.SetSleeping(true); break;
				case "sound off": DALPetInfo.UseSound = false; break;
				case "hot spot":
					var spot = new GameObject("radio");
					spot.AddComponent<BoxCollider>();
					var hs = spot.AddComponent<AudioHotSpot>();
					hs.AudioNames = new[] { "v_idle_00" };
					Step();
					hs.Play();
					break;
				case "touch":
					new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
					var body = new GameObject("Spot");
					var col = body.AddComponent<BoxCollider>();
					body.AddComponent<TouchSpot>().AnimationsForClick = new[] { "touch_body_00" };
					Step();
					Input.SetTouches(new Touch { phase = TouchPhase.Began });
					Physics.QueueHit(col, Vector3.zero);
					Step();
					Input.SetTouches(new Touch { phase = TouchPhase.Ended });
					Physics.QueueHit(col, Vector3.zero);
					break;
			}
		}

		[Theory]
		// The voice starts at 1.5 s: frame 50 falls while she records, frame 30 while she listens.
		[InlineData("LivingRoom_Scene", "asleep", 50, Mic.NONE)]
		[InlineData("LivingRoom_Scene", "touch", 50, Mic.NONE)]
		[InlineData("LivingRoom_Scene", "sound off", 30, Mic.LISTEN)]
		[InlineData("LivingRoom_Scene", "hot spot", 30, Mic.LISTEN)]
		[InlineData("AR_Scene", "", 30, Mic.NONE)]
		public void SleepATouchAHotSpotOrNoSoundKeepHerFromRepeating(string scene, string blocker, int frames, Mic expected)
		{
			var (mic, _) = Room(scene);
			Say(1.5f, 3f);
			Step(frames);
			// This confirms she is recording after 50 frames and not yet after 30.
			Assert.Equal(frames == 50, mic._Status == Mic.RECORD);
			Stand(blocker);
			Step(25);

			Assert.Equal(expected, mic._Status);
			// The microphone must still be recording exactly when the expected state is LISTEN.
			Assert.Equal(expected == Mic.LISTEN, Microphone.IsRecording(null));
			Assert.False(mic.GetComponent<AudioSource>().isPlaying);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void WithoutAMicrophoneSheListensToNothing()
		{
			// With no devices she still enters LISTEN, but no clip is ever assigned.
			Microphone.devices = new string[0];
			var (mic, _) = Room();
			Step(60);

			Assert.Equal(Mic.LISTEN, mic._Status);
			Assert.Null(mic.GetComponent<AudioSource>().clip);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void TheDebugPanelShowsTheStateAndDrivesTheMicrophone()
		{
			var mic = Add<GLMicController>("Mic");
			Step();
			Assert.Contains(GUI.Drawn, s => s.Contains(", NONE\n"));

			// The queued texts fill the panel's fields. After StartListen with 8000 entered, the
			// clip holds 8000 × 15 samples under the default ring.
			GUI.SetNextText("8000");
			GUI.SetNextText("x");
			GUI.PressNext("StartListen");
			Step();
			Assert.Equal(Mic.LISTEN, mic._Status);
			Assert.Equal(8000 * 15, mic.GetComponent<AudioSource>().clip.samples);
			Step();
			Assert.Contains(GUI.Drawn, s => s.Contains("Mic Listen Started"));

			GUI.PressNext("Close");
			Step();
			// Drawn output is cleared after the Close frame, so the next frame must draw nothing.
			GUI.Drawn.Clear();
			Step();
			Assert.False(mic._dbgMode);
			Assert.Empty(GUI.Drawn);
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData(10, new[] { 0f, 1, 2, 3, 5, 6, 7, 8 })]
		[InlineData(1, new float[0])]
		public void ChangeVoiceDropsEveryFifthSample(int length, float[] kept)
		{
			// For 0 to 9, the values 4 and 9 are dropped and the eight survivors are packed at the
			// front. The count is returned. A single sample keeps nothing.
			float[] d = Enumerable.Range(0, length).Select(i => (float)i).ToArray();

			int n = GLSoundChanger.ChangeVoice(d, 10000);

			Assert.Equal(kept.Length, n);
			Assert.Equal(kept, d.Take(n));
		}
	}
}
