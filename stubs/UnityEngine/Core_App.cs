// Stand-in for UnityEngine's Application, Debug, Screen and PlayerPrefs (paths under the output folder; records Quit/OpenURL; prefs in a JSON file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public delegate void LogCallback(string condition, string stackTrace, LogType type);
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum UserAuthorization { WebCam = 1, Microphone = 2 }
	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek,
		Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = Hugarian
	}

	public static class Application {
		public static string persistentDataPath {
			get {
				var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "PersistentData");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>
		/// Both are fixed here, while in Unity they depend on whether the code runs in the editor
		/// and in play mode.
		/// </summary>
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static event LogCallback logMessageReceived;
		internal static void Log(string condition, LogType type) { if (logMessageReceived != null) logMessageReceived(condition, Environment.StackTrace, type); }
		/// <summary>
		/// Every mode counts as granted, and the request completes at once with no prompt, where
		/// Unity may ask the user.
		/// </summary>
		public static bool HasUserAuthorization(UserAuthorization mode) => true;
		public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) => new AsyncOperation().Done();

		// Stand-in only: what the game asked of the player.
		public static bool QuitCalled;
		public static readonly List<string> OpenedUrls = new();
		/// <summary>
		/// Only records the call here instead of closing the player.
		/// </summary>
		public static void Quit() => QuitCalled = true;
		public static void OpenURL(string url) => OpenedUrls.Add(url);
		internal static void Clear() {
			QuitCalled = false; OpenedUrls.Clear();
			platform = RuntimePlatform.LinuxPlayer; systemLanguage = SystemLanguage.English; Debug.isDebugBuild = false;
		}
	}

	public static class Debug {
		public static bool isDebugBuild { get; set; }
		static void Write(LogType type, object message) {
			var s = message?.ToString() ?? "Null";
			if (type == LogType.Log) Console.WriteLine(s); else Console.Error.WriteLine($"{type}: {s}");
			Application.Log(s, type);
		}
		public static void Log(object message) => Write(LogType.Log, message);
		/// <summary>
		/// The context is ignored here; Unity's editor uses it to highlight the object.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception);
		public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen {
		/// <summary>
		/// These are settable here with fixed defaults; Unity's Screen.width and height are
		/// read-only and report the real window.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 160;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class PlayerPrefs {
		public class Store {
			public Dictionary<string, int> ints { get; set; } = new();
			public Dictionary<string, float> floats { get; set; } = new();
			public Dictionary<string, string> strings { get; set; } = new();
		}
		static string file;
		static Store store;
		static Store S {
			get {
				var f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (f != file) { file = f; store = File.Exists(f) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(f)) : new Store(); }
				return store;
			}
		}
		static void Write() => File.WriteAllText(file, JsonSerializer.Serialize(store));
		/// <summary>
		/// Each change rewrites the whole JSON file at once, where Unity keeps prefs in memory
		/// until Save or quit.
		/// </summary>
		static void Set<T>(Dictionary<string, T> d, string key, T value) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); d[key] = value; Write(); }
		public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => S.floats.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Set(S.ints, key, value);
		public static void SetFloat(string key, float value) => Set(S.floats, key, value);
		public static void SetString(string key, string value) => Set(S.strings, key, value);
		public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
		public static void DeleteKey(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); Write(); }
		public static void DeleteAll() { var s = S; s.ints.Clear(); s.floats.Clear(); s.strings.Clear(); Write(); }
		public static void Save() { _ = S; Write(); }
	}
}
