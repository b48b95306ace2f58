// Stand-in for UnityEngine's Object/Component/Behaviour/MonoBehaviour (destroyed objects == null; messages, Invoke and coroutines run by EngineLoop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string _name = "";
		public string name {
			get => this is Component c && c.go != null ? c.go.name : _name;
			set { if (this is Component c && c.go != null) c.go.name = value; else _name = value; }
		}
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => id;
		public override string ToString() => $"{name} ({GetType().FullName})";
		internal static bool Alive(Object o) => o is not null && !o.destroyed;
		public static bool operator ==(Object a, Object b) { bool la = Alive(a), lb = Alive(b); return la && lb ? ReferenceEquals(a, b) : la == lb; }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) { if (Alive(obj)) EngineLoop.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
		/// <summary>
		/// The allowDestroyingAssets flag is ignored, so this overload behaves like the one above;
		/// Unity refuses to destroy an asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineLoop.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target) {
			var g = target as GameObject ?? (target as Component)?.go;
			// A child object or its component marks its whole root here. Unity applies
			// DontDestroyOnLoad only to root GameObjects or components on them, and only warns for
			// anything else.
			if (Alive(g)) g.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) => Clone(original, null, false, null, null);
		public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
		public static T Instantiate<T>(T original, Transform parent, bool worldSpace) where T : Object => (T)Instantiate((Object)original, parent, worldSpace);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

		static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) {
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.go;
			if (srcGo == null) {
				var copy = (Object)original.MemberwiseClone();
				// A shallow copy, so arrays, lists and other reference fields stay shared between
				// the original and the clone. Unity instantiates such objects by serializing them,
				// so the clone gets its own copies.
				copy.id = ++nextId; copy._name = original._name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(srcGo, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
			root.name = srcGo.name + "(Clone)";
			var t = root.transform;
			if (parent != null) t.SetParentRaw(parent, false);
			if (pos != null) { t.position = pos.Value; t.rotation = rot.Value; }
			else if (worldStays && parent != null) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
			EngineLoop.RefreshTree(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map) {
			var d = new GameObject(s.name) { tag = s.tag, layer = s.layer };
			d.activeSelfRaw = s.activeSelf;
			map[s] = d; map[s.transform] = d.transform;
			d.transform.CopyLocal(s.transform);
			foreach (var c in s.comps) {
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				d.Attach(n); map[c] = n;
				if (c is Behaviour b) ((Behaviour)n).enabledRaw = b.enabled;
			}
			foreach (Transform ch in s.transform) CloneTree(ch.gameObject, map).transform.SetParentRaw(d.transform, false);
			return d;
		}

		static readonly HashSet<Type> coreTypes = new() { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
		// Game scripts: the fields Unity serializes (public or [SerializeField]); stand-in types: all fields. Delegates and dictionaries keep their initial value; an EventDelegate's target is remapped.
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map) {
			for (var t = src.GetType(); t != null && !coreTypes.Contains(t); t = t.BaseType) {
				bool game = t.Assembly != typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType)) continue;
					if (game && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map) {
			if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
			if (v is EventDelegate d) return new EventDelegate(d.mCallback?.Target is Object t && map.TryGetValue(t, out var rt) ? (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), rt, d.mCallback.Method) : d.mCallback) { oneShot = d.oneShot };
			if (v is Array a) {
				var c = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsPrimitive) for (int i = 0; i < c.Length; i++) c.SetValue(Remap(c.GetValue(i), map), i);
				return c;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				var c = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in l) c.Add(Remap(e, map));
				return c;
			}
			// Any other reference value, such as an instance of a nested serializable class, is
			// passed back as is. The clone then shares it with the original, and references to
			// Objects inside it are not remapped. Unity copies such values during instantiation.
			return v;
		}

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type) {
			var r = new List<Object>();
			foreach (var g in EngineLoop.objects.ToArray()) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) r.Add(g);
				foreach (var c in g.comps) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
			}
			// Like Unity, an array of the asked type, so (T[])FindObjectsOfType(typeof(T)) casts.
			var a = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), r.Count);
			r.CopyTo(a);
			return a;
		}
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string tag) => go.CompareTag(tag);
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(methodName, value, options);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, options);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, parameter, options);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
	}

	public class Behaviour : Component {
		internal bool enabledRaw = true, awoken, started, live;
		public bool enabled { get => enabledRaw; set { if (enabledRaw == value) return; enabledRaw = value; EngineLoop.Refresh(this); } }
		public bool isActiveAndEnabled => live;
	}

	public class MonoBehaviour : Behaviour {
		public bool useGUILayout { get; set; } = true;
		public static void print(object message) => Debug.Log(message);

		public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => i.owner == (object)this);
		public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.owner == (object)this && i.name == methodName);
		public bool IsInvoking() => EngineLoop.invokes.Any(i => i.owner == (object)this);
		public bool IsInvoking(string methodName) => EngineLoop.invokes.Any(i => i.owner == (object)this && i.name == methodName);

		public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null) {
			var m = EngineLoop.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
			var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return EngineLoop.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(c => c.owner == (object)this && c.root == routine);
		public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutines(c => c == routine);
		public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(c => c.owner == (object)this && c.method == methodName);
		public void StopAllCoroutines() => EngineLoop.StopCoroutines(c => c.owner == (object)this);
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	[Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
}
