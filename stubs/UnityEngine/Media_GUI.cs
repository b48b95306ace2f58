// Stand-in for UnityEngine's immediate-mode GUI/GUILayout, GUISkin/GUIStyle and TextAnchor (draws nothing; records texts, answers test-pressed buttons and typed text).
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState {
		public Color textColor;
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}

	public sealed class GUISkin : Object {
		public GUIStyle box = new GUIStyle();
		public GUIStyle label = new GUIStyle();
	}

	public sealed class GUILayoutOption {
		internal GUILayoutOption() { }
	}

	public static class GUI {
		static GUISkin mSkin;
		static readonly List<string> presses = new List<string>();
		static readonly Queue<string> texts = new Queue<string>();

		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin { get => mSkin == null ? mSkin = new GUISkin() : mSkin; set => mSkin = value; }

		// Stand-in only: the last 200 texts (an image toggle's: the image's name) drawn by Label, Box, Button and Toggle, oldest first.
		public static readonly List<string> Drawn = new List<string>();
		// Stand-in only: the next Button (or Toggle) whose text, or image's name, equals label reports a click, once.
		public static void PressNext(string label) => presses.Add(label);
		// Stand-in only: the next TextField/TextArea returns this text, as if typed.
		public static void SetNextText(string text) => texts.Enqueue(text);
		// Stand-in only: clears Drawn and the pending presses and texts.
		public static void ResetState() { Drawn.Clear(); presses.Clear(); texts.Clear(); mSkin = null; color = Color.white; matrix = Matrix4x4.identity; }

		internal static void Draw(string text) {
			Drawn.Add(text ?? string.Empty);
			if (Drawn.Count > 200) Drawn.RemoveAt(0);
		}

		internal static bool Pressed(string text) {
			Draw(text);
			int i = presses.IndexOf(text);
			if (i < 0) return false;
			presses.RemoveAt(i);
			return true;
		}

		internal static string Typed(string text) => texts.Count > 0 ? texts.Dequeue() : text;

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
		public static void EndScrollView() { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static bool Toggle(Rect position, bool value, string text) => Pressed(text) ? !value : value;
		public static bool Toggle(Rect position, bool value, Texture image) => Pressed(image?.name) ? !value : value;
	}

	public static class GUILayout {
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void Label(string text, params GUILayoutOption[] options) => GUI.Draw(text);
		public static void Box(string text, params GUILayoutOption[] options) => GUI.Draw(text);
		public static bool Button(string text, params GUILayoutOption[] options) => GUI.Pressed(text);
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
		public static string TextArea(string text, params GUILayoutOption[] options) => GUI.Typed(text);
		public static string TextField(string text, params GUILayoutOption[] options) => GUI.Typed(text);
		public static GUILayoutOption Width(float width) => new GUILayoutOption();
	}
}
