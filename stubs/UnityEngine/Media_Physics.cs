// Stand-in for UnityEngine's colliders, RaycastHit and Physics.Raycast (no physics: a raycast returns the next hit a test queued).
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider { }

	public class Collider2D : Behaviour { }

	public struct RaycastHit {
		public Collider collider { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	public static class Physics {
		static readonly Queue<RaycastHit> hits = new Queue<RaycastHit>();

		// Stand-in only: the next Raycast call (any overload) returns this hit; with none queued, or the hit farther than its maxDistance or off its layerMask (then it stays queued), it returns false.
		public static void QueueHit(RaycastHit hit) => hits.Enqueue(hit);
		public static void QueueHit(Collider collider, Vector3 point) => hits.Enqueue(new RaycastHit { collider = collider, point = point });
		public static int QueuedHits => hits.Count;
		public static void ClearHits() => hits.Clear();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			if (hits.Count == 0) { hitInfo = default; return false; }
			hitInfo = hits.Dequeue();
			return true;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return (hits.Count == 0 || hits.Peek().distance <= maxDistance) && Raycast(ray, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return (hits.Count == 0 || (hits.Peek().collider != null && (layerMask & 1 << hits.Peek().collider.gameObject.layer) != 0)) && Raycast(ray, out hitInfo, maxDistance); }
		public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray, out _, maxDistance);
	}
}
