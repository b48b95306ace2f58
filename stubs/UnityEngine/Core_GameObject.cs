// Stand-in for UnityEngine's GameObject (name, tag, active flags, components, Find, messages by reflection).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Components sit in one list per object, and activity is the object's own flag ANDed up the
	/// parent chain; AddComponent first adds any RequireComponent types still missing, and messages
	/// reach components through EngineLoop.Send.
	/// </summary>
	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new();
		internal bool activeSelfRaw = true, limbo, keep;
		public Transform transform { get; }
		/// <summary>
		/// Any string is accepted here, whereas Unity throws when a tag that is not defined in the
		/// tag manager is set.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept here, whereas Unity accepts only layers 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfRaw;
		public bool activeInHierarchy => !limbo && !destroyed && ActiveChain;
		bool ActiveChain => activeSelfRaw && (transform.parentRaw == null || transform.parentRaw.gameObject.ActiveChain);
		public bool isStatic { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			limbo = EngineLoop.buildingPrefab > 0;
			transform = new Transform();
			Attach(transform);
			if (!limbo) EngineLoop.objects.Add(this);
		}
		public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }

		internal void Attach(Component c) { c.go = this; comps.Add(c); }
		public bool CompareTag(string tag) => this.tag == tag;
		public void SetActive(bool value) { if (activeSelfRaw == value) return; activeSelfRaw = value; EngineLoop.RefreshTree(this); }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is Behaviour b) EngineLoop.Refresh(b);
			return c;
		}

		IEnumerable<Component> Live(Type type) => comps.Where(c => !c.destroyed && type.IsInstanceOfType(c));
		IEnumerable<GameObject> Tree(bool includeInactive) {
			if (!includeInactive && !ActiveChain) yield break;
			yield return this;
			foreach (var ch in transform.children.ToArray()) foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
		}
		IEnumerable<GameObject> Ancestry() { for (var t = transform; t != null; t = t.parentRaw) yield return t.gameObject; }

		public Component GetComponent(Type type) => Live(type).FirstOrDefault();
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type) => comps.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
		public Component[] GetComponents(Type type) => Live(type).ToArray();
		public T[] GetComponents<T>() => Live(typeof(T)).Cast<T>().ToArray();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.Live(type)).FirstOrDefault();
		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.Live(typeof(T))).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.Live(type)).ToArray();
		public T GetComponentInParent<T>() => Ancestry().Where(g => g.ActiveChain).SelectMany(g => g.Live(typeof(T))).Cast<T>().FirstOrDefault();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => Ancestry().Where(g => includeInactive || g.ActiveChain).SelectMany(g => g.Live(typeof(T))).Cast<T>().ToArray();

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Deliver(new[] { this }, methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Deliver(Ancestry(), methodName, value, options);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Deliver(Tree(false), methodName, parameter, options);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		static void Deliver(IEnumerable<GameObject> targets, string method, object arg, SendMessageOptions options) {
			bool received = false;
			foreach (var g in targets.ToList())
				if (g.activeInHierarchy)
					foreach (var c in g.comps.ToArray())
						if (!c.destroyed) received |= EngineLoop.Send(c, method, arg);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError($"SendMessage {method} has no receiver!");
		}

		static IEnumerable<GameObject> Scene() => EngineLoop.objects.Where(g => !g.destroyed && g.activeInHierarchy);
		public static GameObject Find(string name) {
			if (name.Contains('/')) {
				var parts = name.TrimStart('/').Split('/', 2);
				var roots = Scene().Where(g => g.name == parts[0] && (!name.StartsWith("/") || g.transform.parentRaw == null));
				if (parts.Length == 1) return roots.FirstOrDefault();
				return roots.Select(g => g.transform.Find(parts[1])?.gameObject).FirstOrDefault(g => g != null && g.activeInHierarchy);
			}
			return Scene().FirstOrDefault(g => g.name == name);
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag) => Scene().FirstOrDefault(g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Scene().Where(g => g.tag == tag).ToArray();
	}
}
