// Stand-in for UnityEngine.AI (NavMeshAgent), .Advertisements (Unity Ads), .EventSystems, .Events, .Profiling and .UI (Button, Image).
using System;
using System.Collections.Generic;

namespace UnityEngine.AI {
	// Moves its transform straight toward the destination at speed units/s each Update (no navmesh).
	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f;
		public bool isStopped;
		public bool hasPath { get; private set; }
		Vector3 dest;

		public Vector3 destination { get => dest; set => SetDestination(value); }
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, dest) : 0f;

		public bool SetDestination(Vector3 target) {
			dest = target;
			hasPath = true;
			return true;
		}

		public void Stop() => isStopped = true;
		public void Resume() => isStopped = false;

		void Update() {
			if (hasPath && !isStopped) transform.position = Vector3.MoveTowards(transform.position, dest, speed * Time.deltaTime);
		}
	}
}

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	// Never ready unless a test calls SetReady; Show then plays the ad, which ends on the next step with the result given there.
	public static class Advertisement {
		static readonly Dictionary<string, ShowResult> ready = new Dictionary<string, ShowResult>();

		// Stand-in only: the placement that Show()/IsReady() without an id use; Shown lists the placements shown, in order.
		public const string DefaultPlacement = "video";
		public static readonly List<string> Shown = new List<string>();
		// Stand-in only: placementId (null = DefaultPlacement) is ready until shown, and its show ends with result.
		public static void SetReady(string placementId, ShowResult result) => ready[placementId ?? DefaultPlacement] = result;
		public static void ResetState() { ready.Clear(); Shown.Clear(); isInitialized = false; }

		public static bool isSupported => true;
		public static bool isInitialized { get; private set; }
		public static void Initialize(string gameId, bool testMode = false) => isInitialized = true;

		public static bool IsReady() => IsReady(null);
		public static bool IsReady(string placementId) => ready.ContainsKey(placementId ?? DefaultPlacement);

		public static void Show() => Show(null, null);
		public static void Show(string placementId) => Show(placementId, null);
		public static void Show(string placementId, ShowOptions showOptions) {
			string p = placementId ?? DefaultPlacement;
			if (!ready.TryGetValue(p, out ShowResult r)) return;
			ready.Remove(p);
			Shown.Add(p);
			var player = new GameObject("UnityAdsPlayer").AddComponent<AdPlayer>();
			Object.DontDestroyOnLoad(player);
			player.done = () => showOptions?.resultCallback?.Invoke(r);
		}
	}

	// The ad on screen: it ends at its first Update.
	class AdPlayer : MonoBehaviour {
		internal Action done;
		void Update() { Destroy(gameObject); done(); }
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		public static EventSystem current => FindObjectOfType<EventSystem>();
		// Stand-in only: what IsPointerOverGameObject answers.
		public bool pointerOverGameObject;
		public bool IsPointerOverGameObject() => pointerOverGameObject;
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public abstract class UnityEventBase {
		protected readonly List<UnityAction> calls = new List<UnityAction>();
		public void RemoveAllListeners() => calls.Clear();
	}

	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.Remove(call);
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
	}
}

namespace UnityEngine.Profiling {
	public static class Profiler {
		public static long GetMonoHeapSize() => GC.GetGCMemoryInfo().HeapSizeBytes;
		public static long GetMonoUsedSize() => GC.GetTotalMemory(false);
		public static long GetTotalAllocatedMemory() => GC.GetTotalMemory(false);
		public static long GetTotalReservedMemory() => Math.Max(GC.GetGCMemoryInfo().TotalCommittedBytes, GC.GetTotalMemory(false));
		public static long GetTotalUnusedReservedMemory() => Math.Max(0, GetTotalReservedMemory() - GC.GetTotalMemory(false));
	}
}

namespace UnityEngine.UI {
	public class Button : MonoBehaviour {
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Image : MonoBehaviour {
		public Sprite sprite { get; set; }
	}
}
