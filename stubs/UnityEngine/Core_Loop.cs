// Stand-in for the Unity player loop: EngineLoop (stand-in only) steps frames, runs lifecycle messages, coroutines, Invokes, destroys and scene loads; also Time and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	/// <summary>
	/// Time here advances only through EngineLoop.Step: realtimeSinceStartup grows by each step's
	/// seconds rather than by the wall clock, and smoothDeltaTime is simply deltaTime, unlike
	/// Unity, which smooths it.
	/// </summary>
	public static class Time {
		internal static double t, ut, rt, levelStart;
		public static float time => (float)t;
		public static float unscaledTime => (float)ut;
		public static float realtimeSinceStartup => (float)rt;
		public static float timeSinceLevelLoad => (float)(t - levelStart);
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float smoothDeltaTime => deltaTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}
	public class AsyncOperation : YieldInstruction {
		internal int steps;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		internal AsyncOperation Done() { isDone = true; progress = 1; return this; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new();
		internal object wait;
		internal int frame;
		internal double until;
		internal bool done;
	}

	public static class EngineLoop {
		internal static readonly List<GameObject> objects = new();
		internal static readonly List<Coroutine> coroutines = new();
		internal record Inv(MonoBehaviour owner, string name, double due, float rate);
		internal static readonly List<Inv> invokes = new();
		static readonly List<(Object obj, double due)> destroys = new();
		static readonly List<string> scenes = new();
		static readonly Dictionary<string, Action> builders = new();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new(StringComparer.OrdinalIgnoreCase);
		internal static readonly Dictionary<string, GameObject> prefabs = new(StringComparer.OrdinalIgnoreCase);
		internal static int buildingPrefab;
		static bool inEndOfFrame;
		static string pendingScene;
		static readonly List<(AsyncOperation op, string scene)> asyncLoads = new();
		internal static Scene active = new Scene("", -1);

		public static void RegisterScene(string name, Action build) { if (!scenes.Contains(name)) scenes.Add(name); builders[name] = build; }
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }

		internal static GameObject Prefab(string path) {
			if (prefabs.TryGetValue(path, out var p)) return p;
			if (!prefabBuilders.TryGetValue(path, out var b)) return null;
			buildingPrefab++;
			try { p = b(); } finally { buildingPrefab--; }
			if (p != null) MakeLimbo(p);
			return prefabs[path] = p;
		}
		internal static void MakeLimbo(GameObject g) {
			foreach (var t in g.GetComponentsInChildren<Transform>(true)) { t.gameObject.limbo = true; objects.Remove(t.gameObject); }
		}

		public static void Reset() {
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); asyncLoads.Clear();
			scenes.Clear(); builders.Clear(); prefabBuilders.Clear(); prefabs.Clear(); Resources.cache.Clear();
			pendingScene = null; active = new Scene("", -1); inEndOfFrame = false; buildingPrefab = 0;
			Time.t = Time.ut = Time.rt = Time.levelStart = 0; Time.deltaTime = Time.unscaledDeltaTime = 0; Time.frameCount = 0; Time.timeScale = 1; Time.fixedDeltaTime = 0.02f;
			Input.Clear(); Application.Clear(); MediaState.Reset();
		}

		/// <summary>
		/// Each step runs FixedUpdate exactly once, whatever fixedDeltaTime is and even when
		/// timeScale is 0, whereas Unity runs it zero or more times to keep pace with fixed time
		/// and skips it while paused; OnGUI is likewise sent once per step, not once per GUI event.
		/// </summary>
		public static void Step(float seconds = 1 / 30f) {
			ApplyDestroys();
			Time.frameCount++;
			Time.unscaledDeltaTime = seconds; Time.deltaTime = seconds * Time.timeScale;
			Time.t += Time.deltaTime; Time.ut += seconds; Time.rt += seconds;
			RunStarts();
			Broadcast("FixedUpdate");
			Resume(c => c.wait is WaitForFixedUpdate && Time.frameCount > c.frame);
			Broadcast("Update");
			Resume(Ready);
			foreach (var i in invokes.Where(i => Time.t >= i.due).ToList()) {
				if (!invokes.Remove(i)) continue;
				if (!Object.Alive(i.owner)) continue;
				if (i.rate >= 0) invokes.Add(i with { due = i.due + Math.Max(i.rate, 1e-4f) });
				Send(i.owner, i.name, null);
			}
			Broadcast("LateUpdate");
			Broadcast("OnGUI");
			inEndOfFrame = true;
			try { Resume(c => c.wait is WaitForEndOfFrame && Time.frameCount >= c.frame); } finally { inEndOfFrame = false; }
			Input.EndStep();
			ApplyDestroys();
			var loaded = new List<AsyncOperation>();
			foreach (var (op, scene) in asyncLoads.ToList()) {
				// Load progress is simulated: it rises by 0.1 on each step that processes the load
				// and stops at 0.9, so with allowSceneActivation the scene loads on the ninth such
				// step, and isDone is set only after the load; Unity's progress follows real
				// loading.
				op.progress = Math.Min(0.9f, ++op.steps * 0.1f);
				if (op.progress >= 0.9f && op.allowSceneActivation) { asyncLoads.Remove((op, scene)); pendingScene = scene; loaded.Add(op); }
			}
			if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadNow(s); }
			foreach (var op in loaded) op.Done();
			coroutines.RemoveAll(c => c.done);
		}

		static void ApplyDestroys() {
			for (int n = 0; n < 100; n++) {
				var due = destroys.Where(d => Time.t >= d.due).ToList();
				if (due.Count == 0) break;
				foreach (var d in due) { destroys.Remove(d); DestroyNow(d.obj); }
			}
		}

		internal static void LoadScene(string name) { pendingScene = name; }
		internal static void LoadScene(int index) {
			if (index < 0 || index >= scenes.Count) { Debug.LogError($"Scene with build index {index} couldn't be loaded."); return; }
			pendingScene = scenes[index];
		}
		internal static AsyncOperation LoadSceneAsync(string name) { var op = new AsyncOperation(); asyncLoads.Add((op, name)); return op; }
		internal static AsyncOperation LoadSceneAsync(int index) {
			if (index < 0 || index >= scenes.Count) { Debug.LogError($"Scene with build index {index} couldn't be loaded."); return null; }
			return LoadSceneAsync(scenes[index]);
		}
		internal static int SceneCount => scenes.Count;
		static void LoadNow(string name) {
			foreach (var g in objects.Where(g => g.transform.parentRaw == null && !g.keep).ToList()) DestroyNow(g);
			active = new Scene(name, scenes.IndexOf(name));
			Time.levelStart = Time.t;
			if (builders.TryGetValue(name, out var b)) b();
		}

		public static void SendApplicationPause(bool paused) { foreach (var b in LiveBehaviours()) Send(b, "OnApplicationPause", paused); }
		public static void SendApplicationQuit() { foreach (var b in LiveBehaviours()) Send(b, "OnApplicationQuit", null); }

		static List<Behaviour> LiveBehaviours() {
			var r = new List<Behaviour>();
			foreach (var g in objects.ToArray())
				if (g.activeInHierarchy) foreach (var c in g.comps) if (c is Behaviour b && b.live && !b.destroyed) r.Add(b);
			return r;
		}
		static void RunStarts() {
			for (int n = 0; n < 100; n++) {
				var todo = LiveBehaviours().Where(b => !b.started).ToList();
				if (todo.Count == 0) return;
				foreach (var b in todo) if (b.live && !b.started && !b.destroyed) { b.started = true; Send(b, "Start", null); }
			}
		}
		static void Broadcast(string message) {
			foreach (var b in LiveBehaviours()) if (b.live && b.started && !b.destroyed && FindMethod(b.GetType(), message, false) != null) Send(b, message, null);
		}

		// Lifecycle: Awake when first active in hierarchy, then OnEnable/OnDisable as enabled && active changes.
		internal static void Refresh(Behaviour b) {
			if (b.destroyed || b.go == null) return;
			var g = b.go;
			if (!g.activeInHierarchy) StopCoroutines(c => c.owner == (object)b);
			if (g.activeInHierarchy && !b.awoken) { b.awoken = true; Send(b, "Awake", null); }
			bool want = !b.destroyed && b.enabledRaw && g.activeInHierarchy;
			if (want != b.live) { b.live = want; Send(b, want ? "OnEnable" : "OnDisable", null); }
		}
		internal static void RefreshTree(GameObject g) {
			if (g.destroyed) return;
			foreach (var c in g.comps.ToArray()) if (c is Behaviour b) Refresh(b);
			foreach (var ch in g.transform.children.ToArray()) RefreshTree(ch.gameObject);
		}

		internal static void ScheduleDestroy(Object o, float delay) => destroys.Add((o, Time.t + Math.Max(0, delay)));
		internal static void DestroyNow(Object o) {
			if (!Object.Alive(o)) return;
			if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			if (o is GameObject g) {
				var tree = g.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
				foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c is Behaviour b && b.live) { b.live = false; Send(b, "OnDisable", null); }
				foreach (var x in tree) foreach (var c in x.comps.ToArray()) Unhook(c);
				g.transform.parentRaw?.children.Remove(g.transform);
				g.transform.parentRaw = null;
				foreach (var x in tree) { x.destroyed = true; objects.Remove(x); foreach (var c in x.comps) c.destroyed = true; }
			} else if (o is Component c) {
				if (c is Behaviour b && b.live) { b.live = false; Send(b, "OnDisable", null); }
				Unhook(c);
				c.go?.comps.Remove(c);
				c.destroyed = true;
			} else o.destroyed = true;
		}
		static void Unhook(Component c) {
			if (c is MonoBehaviour m) { StopCoroutines(x => x.owner == (object)m); invokes.RemoveAll(i => i.owner == (object)m); }
			if (c is Behaviour b && b.awoken && !c.destroyed) Send(b, "OnDestroy", null);
		}

		// Reflection: methods by name on the type and its bases, private included, most derived first.
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new();
		internal static MethodInfo FindMethod(Type type, string name, bool withArg) {
			if (!methodCache.TryGetValue((type, name), out var ms)) {
				var l = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
					l.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
				methodCache[(type, name)] = ms = l.ToArray();
			}
			return ms.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
		}
		internal static bool Send(Component c, string name, object arg) {
			var m = FindMethod(c.GetType(), name, arg != null);
			if (m == null) return false;
			var ps = m.GetParameters();
			object a = arg;
			if (ps.Length == 1 && a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
			try {
				var r = m.Invoke(c, ps.Length == 0 ? null : new[] { a });
				if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			} catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
			catch (ArgumentException ex) { Debug.LogError($"Failed to call function {name} of class {c.GetType().Name}: {ex.Message}"); }
			return true;
		}

		internal static void AddInvoke(MonoBehaviour b, string name, float delay, float rate) {
			if (FindMethod(b.GetType(), name, false) == null) { Debug.LogError($"Trying to Invoke method: {b.GetType().Name}.{name} couldn't be called."); return; }
			invokes.Add(new Inv(b, name, Time.t + Math.Max(0, delay), rate));
		}

		// Coroutines.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method) {
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy) { Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!"); return null; }
			var c = new Coroutine { owner = owner, root = routine, method = method };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		internal static void StopCoroutines(Predicate<Coroutine> match) {
			foreach (var c in coroutines) if (!c.done && match(c)) c.done = true;
		}
		static bool Ready(Coroutine c) => c.wait switch {
			null => Time.frameCount >= c.frame,
			WaitForSeconds w => Time.frameCount > c.frame && Time.t >= c.until,
			WaitForEndOfFrame or WaitForFixedUpdate => false,
			Coroutine o => o.done,
			AsyncOperation a => a.isDone,
			CustomYieldInstruction y => !y.keepWaiting,
			_ => Time.frameCount >= c.frame,
		};
		static void Resume(Func<Coroutine, bool> ready) {
			foreach (var c in coroutines.ToList())
				if (!c.done && Object.Alive(c.owner) && ready(c)) Advance(c);
		}
		static void Advance(Coroutine c) {
			while (!c.done) {
				if (c.stack.Count == 0) {
					c.done = true;
					foreach (var x in coroutines.Where(x => x.wait == c && !x.done && Object.Alive(x.owner)).ToList()) Advance(x);
					return;
				}
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch (Exception ex) { c.done = true; Debug.LogException(ex); return; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator e && !(y is CustomYieldInstruction)) { c.stack.Push(e); continue; }
				c.wait = y;
				c.frame = Time.frameCount + (y is WaitForEndOfFrame && !inEndOfFrame ? 0 : 1);
				if (y is WaitForSeconds w) { c.until = Time.t + w.seconds; c.frame = Time.frameCount; }
				if (y is WaitForFixedUpdate) c.frame = Time.frameCount;
				return;
			}
		}
	}
}
