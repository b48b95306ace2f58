// Stand-in for UnityEngine's Input/Touch/KeyCode: state set by tests or the start through stand-in-only setters; Down/Up edges hold for one step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	public static class Input {
		static readonly HashSet<KeyCode> keys = new(), down = new(), up = new();
		static readonly HashSet<int> mouse = new(), mDown = new(), mUp = new();
		static readonly Dictionary<string, float> axes = new();
		static Touch[] touchList = new Touch[0];
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool anyKey => keys.Count > 0 || mouse.Count > 0;
		public static bool anyKeyDown => down.Count > 0 || mDown.Count > 0;
		public static Touch[] touches => (Touch[])touchList.Clone();
		public static int touchCount => touchList.Length;
		public static Touch GetTouch(int index) => touchList[index];

		static KeyCode Code(string name) {
			name = name.Replace(" ", "");
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			if (name.Equals("enter", StringComparison.OrdinalIgnoreCase)) return KeyCode.Return;
			if (name.Equals("ctrl", StringComparison.OrdinalIgnoreCase)) name = "control";
			return Enum.TryParse(name, true, out KeyCode k) ? k : throw new ArgumentException($"Input Key named: {name} is unknown");
		}
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetKey(string name) => GetKey(Code(name));
		public static bool GetKeyDown(string name) => GetKeyDown(Code(name));
		public static bool GetKeyUp(string name) => GetKeyUp(Code(name));
		public static bool GetMouseButton(int button) => mouse.Contains(button);
		public static bool GetMouseButtonDown(int button) => mDown.Contains(button);
		public static bool GetMouseButtonUp(int button) => mUp.Contains(button);
		/// <summary>
		/// An axis that was never set gives 0 here, where Unity throws for an axis not set up in
		/// the Input Manager; GetAxisRaw returns this same value, so the smoothing Unity applies to
		/// GetAxis for key input is absent.
		/// </summary>
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
		public static float GetAxisRaw(string axisName) => GetAxis(axisName);

		// Stand-in only: what the player does.
		public static void SetKey(KeyCode key, bool pressed) {
			if (pressed ? keys.Add(key) : keys.Remove(key)) (pressed ? down : up).Add(key);
		}
		public static void SetMouseButton(int button, bool pressed) {
			if (pressed ? mouse.Add(button) : mouse.Remove(button)) (pressed ? mDown : mUp).Add(button);
		}
		public static void SetTouches(params Touch[] touches) => touchList = touches ?? new Touch[0];
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;

		// After each step: edges end, Began/Moved touches become Stationary, Ended/Canceled ones lift.
		internal static void EndStep() {
			down.Clear(); up.Clear(); mDown.Clear(); mUp.Clear();
			touchList = touchList.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
		}
		internal static void Clear() {
			keys.Clear(); mouse.Clear(); axes.Clear(); EndStep(); touchList = new Touch[0];
			mousePosition = acceleration = Vector3.zero;
		}
	}
}
