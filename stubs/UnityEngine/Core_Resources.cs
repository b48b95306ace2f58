// Stand-in for UnityEngine's Resources/TextAsset/WWW: assets from the output's Resources folder (text for real, placeholders as blank objects); WWW reads file:// URLs only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine {
	public class TextAsset : Object {
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public byte[] bytes => data;
		public override string ToString() => text;
	}

	public static class Resources {
		static readonly string[] textExt = { ".json", ".txt", ".bytes" };
		internal static readonly Dictionary<(string, Type), Object> cache = new();
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		static string FindFile(string path) {
			var dir = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(dir)) return null;
			var name = Path.GetFileName(path);
			var files = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase)).ToList();
			return files.FirstOrDefault(f => textExt.Contains(Path.GetExtension(f).ToLowerInvariant())) ?? files.FirstOrDefault();
		}
		static Type Guess(string file) {
			string n = Path.GetExtension(file).ToLowerInvariant() switch {
				".json" or ".txt" or ".bytes" => "TextAsset", ".mat" => "Material", ".png" or ".jpg" or ".jpeg" or ".tga" or ".psd" => "Texture2D",
				".wav" or ".mp3" or ".ogg" => "AudioClip", ".anim" => "AnimationClip", _ => "GameObject",
			};
			return Type.GetType("UnityEngine." + n) ?? typeof(GameObject);
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance) {
			var key = (path.ToLowerInvariant(), systemTypeInstance);
			if (cache.TryGetValue(key, out var hit) && Object.Alive(hit)) return hit;
			var r = LoadNew(path, systemTypeInstance);
			if (r != null) cache[key] = r;
			return r;
		}
		static Object LoadNew(string path, Type type) {
			bool goType = type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type);
			var prefab = goType ? EngineLoop.Prefab(path) : null;
			if (prefab != null) return type.IsAssignableFrom(typeof(GameObject)) ? prefab : prefab.GetComponent(type);
			var file = FindFile(path);
			if (file == null) return null;
			if (type == typeof(Object)) type = Guess(file);
			if (type == typeof(TextAsset)) return textExt.Contains(Path.GetExtension(file).ToLowerInvariant()) ? new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) } : null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				EngineLoop.buildingPrefab++;
				try {
					var g = new GameObject(Path.GetFileName(path));
					var c = type == typeof(GameObject) ? null : g.AddComponent(type);
					EngineLoop.prefabs[path] = g;
					return (Object)c ?? g;
				} finally { EngineLoop.buildingPrefab--; }
			}
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			// Textures, audio, materials and other non-text files come back as newly constructed
			// objects that carry only a name. Unity loads the file's actual content.
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = Path.GetFileName(path);
			return o;
		}
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static Object[] LoadAll(string path, Type systemTypeInstance) {
			var dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
				.Select(f => Path.Combine(Path.GetRelativePath(Root, Path.GetDirectoryName(f)), Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'))
				.Distinct().OrderBy(p => p, StringComparer.Ordinal)
				.Select(p => Load(p, systemTypeInstance)).Where(o => o != null).ToArray();
		}
		public static void UnloadAsset(Object assetToUnload) {
			if (assetToUnload is GameObject || assetToUnload is Component) throw new ArgumentException("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components or AssetBundles");
			foreach (var k in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) cache.Remove(k);
		}
		/// <summary>
		/// Returns an operation that has already finished and unloads nothing, unlike Unity.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation().Done();
	}

	public class WWW : CustomYieldInstruction, IDisposable {
		readonly int readyFrame;
		readonly byte[] data;
		public string url { get; }
		public string error { get; }
		public WWW(string url) {
			this.url = url;
			// The request counts as finished one frame after construction, however large the file
			// is. In Unity, completion depends on the transfer.
			readyFrame = Time.frameCount + 1;
			try {
				if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) throw new IOException("Cannot connect to destination host");
				data = File.ReadAllBytes(new Uri(url).LocalPath);
			} catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is UriFormatException) { error = ex.Message; }
		}
		public bool isDone => Time.frameCount >= readyFrame;
		public override bool keepWaiting => !isDone;
		public float progress => isDone ? 1 : 0;
		public byte[] bytes => data ?? new byte[0];
		public string text => data == null ? "" : Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public void Dispose() { }
	}
}
