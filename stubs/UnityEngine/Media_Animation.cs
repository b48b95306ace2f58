// Stand-in for UnityEngine's Animation/AnimationClip/AnimationState and Animator (no posing; keeps what plays, for how long, and the triggers).
using System.Collections.Generic;

namespace UnityEngine {
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class AnimationClip : Object {
		// Settable in the stand-in: a blank clip lasts 1 s.
		public float length { get; set; } = 1f;
	}

	public sealed class AnimationState {
		public string name;
		public float length;
	}

	public sealed class Animation : Behaviour {
		public AnimationClip clip;
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		readonly List<AnimationState> queue = new List<AnimationState>();
		string current;
		float start, curLen;

		// Stand-in only: length used for a clip name this component has no clip for.
		public static float DefaultClipLength = 1f;

		public void AddClip(AnimationClip c, string newName) { clips = new Dictionary<string, AnimationClip>(clips) { [newName] = c }; }

		float LengthOf(string name) {
			if (clips.TryGetValue(name, out AnimationClip c) && c != null) return c.length;
			return clip != null && clip.name == name ? clip.length : DefaultClipLength;
		}

		void Advance() {
			while (current != null && Time.time >= start + curLen) {
				if (queue.Count == 0) { current = null; break; }
				start += curLen;
				current = queue[0].name;
				curLen = queue[0].length;
				queue.RemoveAt(0);
			}
		}

		public bool isPlaying { get { Advance(); return current != null; } }

		public bool IsPlaying(string name) { Advance(); return current == name; }

		// Stand-in only: the clip playing now (null when none).
		public string playingClip { get { Advance(); return current; } }

		public bool Play() => clip != null && Play(clip.name);

		public bool Play(string animation) {
			queue.Clear();
			current = animation;
			start = Time.time;
			curLen = LengthOf(animation);
			return true;
		}

		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers) {
			Advance();
			var s = new AnimationState { name = animation, length = LengthOf(animation) };
			if (queue == QueueMode.PlayNow || current == null) Play(animation);
			else this.queue.Add(s);
			return s;
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers) => PlayQueued(animation, queue);

		public void Stop() {
			current = null;
			queue.Clear();
		}
	}

	public struct AnimatorStateInfo {
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		internal string name;
		public bool IsName(string n) => name == n;
	}

	public class Animator : Behaviour {
		// Stand-in only: every state lasts this long; triggers lists each SetTrigger in order; currentState is the state's name.
		public float stateLength = 1f;
		public readonly List<string> triggers = new List<string>();
		public string currentState { get; private set; }
		float start = Time.time, startNorm;

		public void SetTrigger(string name) {
			triggers.Add(name);
			Play(name, 0, 0f);
		}

		public void Play(string stateName, int layer, float normalizedTime) {
			currentState = stateName;
			start = Time.time;
			startNorm = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo {
			name = currentState, length = stateLength,
			normalizedTime = startNorm + (stateLength > 0 ? (Time.time - start) / stateLength : 1f)
		};
	}
}
