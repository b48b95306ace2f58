// Stand-in for UnityEngine's AudioClip/AudioSource/Microphone (no sound output; real sample data, play state timed by Time.time).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		float[] data;
		int mSamples = 44100, mChannels = 1, mFrequency = 44100;

		AudioClip() { }

		public int samples => mSamples;
		public int channels => mChannels;
		public int frequency => mFrequency;
		public float length => mFrequency > 0 ? (float)mSamples / mFrequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("AudioClip.Create: length, channels and frequency must be positive");
			return new AudioClip { name = name, mSamples = lengthSamples, mChannels = channels, mFrequency = frequency };
		}

		float[] Data => data ??= new float[mSamples * mChannels];

		internal float Sample(long index) {
			long n = (long)mSamples * mChannels;
			return n == 0 ? 0f : Data[(int)(((index % n) + n) % n)];
		}

		public bool GetData(float[] buffer, int offsetSamples) {
			if (ReferenceEquals(Microphone.clip, this)) Microphone.Sync();
			long start = (long)offsetSamples * mChannels;
			for (int i = 0; i < buffer.Length; i++) buffer[i] = Sample(start + i);
			return true;
		}

		public bool SetData(float[] buffer, int offsetSamples) {
			long n = (long)mSamples * mChannels, start = (long)offsetSamples * mChannels;
			if (n == 0) return false;
			float[] d = Data;
			for (int i = 0; i < buffer.Length; i++) d[(int)((((start + i) % n) + n) % n)] = buffer[i];
			return true;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1f;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		bool playing;
		float pos, anchor, mPitch = 1f, oneShotEnd = -1f;

		/// <summary>
		/// Here the playback position follows Time.time, so it slows, speeds up or stops with
		/// Time.timeScale. Unity's audio runs on its own clock, whatever timeScale is.
		/// </summary>
		float Elapsed => pos + (Time.time - anchor) * mPitch;

		void Advance() {
			if (!playing) return;
			if (clip == null) { playing = false; return; }
			if (!loop && Elapsed >= clip.length) playing = false;
		}

		public bool isPlaying { get { Advance(); return playing || Time.time < oneShotEnd; } }

		public float pitch {
			get => mPitch;
			set { pos = Elapsed; anchor = Time.time; mPitch = value; }
		}

		public float time {
			get {
				Advance();
				if (!playing) return 0f;
				float t = Elapsed, len = clip.length;
				return loop && len > 0 ? t % len : t;
			}
			set { pos = value; anchor = Time.time; }
		}

		public void Play() {
			playing = clip != null;
			pos = 0f;
			anchor = Time.time;
		}

		public void PlayOneShot(AudioClip oneShot) {
			if (oneShot == null) return;
			oneShotEnd = Math.Max(oneShotEnd, Time.time + oneShot.length / (mPitch > 0 ? mPitch : 1f));
		}

		public void Stop() {
			playing = false;
			oneShotEnd = -1f;
		}

		public void GetOutputData(float[] samples, int channel) {
			float t = time;
			if (!playing || mute) { Array.Clear(samples, 0, samples.Length); return; }
			long end = (long)(t * clip.frequency);
			for (int i = 0; i < samples.Length; i++) {
				long s = end - samples.Length + i;
				samples[i] = s < 0 && !loop ? 0f : clip.Sample(s * clip.channels + channel);
			}
		}
	}

	public static class Microphone {
		static string[] mDevices = { "Microphone" };
		internal static AudioClip clip;
		static bool recording, looping;
		static float startTime;
		static long written;
		static readonly Queue<float> supply = new Queue<float>();

		// Stand-in only: settable device list (default one device, "Microphone").
		public static string[] devices { get => (string[])mDevices.Clone(); set => mDevices = value ?? new string[0]; }

		// Stand-in only: samples "heard" by the microphone, written into the clip as recording time passes (silence when empty).
		public static void Supply(float[] samples) { foreach (float f in samples) supply.Enqueue(f); }

		// Stand-in only: forgets the recording and the queued samples.
		public static void ResetState() { clip = null; recording = false; written = 0; supply.Clear(); mDevices = new[] { "Microphone" }; }

		/// <summary>
		/// This stub ignores deviceName: any name records as long as the device list is not empty.
		/// Unity records from the named device, with null meaning the default one.
		/// </summary>
		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) {
			if (mDevices.Length == 0) { Debug.LogError("Microphone.Start: no microphone device"); return null; }
			clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
			looping = loop;
			recording = true;
			startTime = Time.time;
			written = 0;
			return clip;
		}

		internal static void Sync() {
			if (!recording || clip == null) return;
			int n = clip.samples;
			long target = (long)((Time.time - startTime) * clip.frequency);
			if (!looping && target >= n) target = n;
			if (target - written > n) {
				for (long skip = target - n - written; skip > 0 && supply.Count > 0; skip--) supply.Dequeue();
				written = target - n;
			}
			if (target > written) {
				float[] buf = new float[target - written];
				for (int i = 0; i < buf.Length; i++) buf[i] = supply.Count > 0 ? supply.Dequeue() : 0f;
				clip.SetData(buf, (int)(written % n));
				written = target;
			}
			if (!looping && written >= n) recording = false;
		}

		public static int GetPosition(string deviceName) {
			Sync();
			return recording && clip != null ? (int)(written % clip.samples) : 0;
		}

		public static bool IsRecording(string deviceName) { Sync(); return recording; }

		public static void End(string deviceName) { Sync(); recording = false; }

		/// <summary>
		/// This stub always gives 0 and 0. In Unity that pair means the device takes any frequency,
		/// but a real device may report a fixed range.
		/// </summary>
		public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = 0; maxFreq = 0; }
	}
}
