// Stand-in for UnityEngine's Transform (real TRS hierarchy: local/world position, rotation, scale, parenting, Find).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable {
		internal Transform parentRaw;
		internal readonly List<Transform> children = new();
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		protected internal Transform() { }

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Vector3 position { get => parentRaw == null ? lp : parentRaw.TransformPoint(lp); set => lp = parentRaw == null ? value : parentRaw.InverseTransformPoint(value); }
		public Quaternion rotation { get => parentRaw == null ? lr : parentRaw.rotation * lr; set => lr = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentRaw == null ? ls : Vector3.Scale(parentRaw.lossyScale, ls);
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Matrix4x4 localToWorldMatrix => (parentRaw == null ? Matrix4x4.identity : parentRaw.localToWorldMatrix) * Matrix4x4.TRS(lp, lr, ls);
		internal void CopyLocal(Transform t) { lp = t.lp; lr = t.lr; ls = t.ls; }

		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		public Vector3 TransformPoint(Vector3 p) { var r = lp + lr * Vector3.Scale(ls, p); return parentRaw == null ? r : parentRaw.TransformPoint(r); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (parentRaw != null) p = parentRaw.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(lr) * (p - lp), ls);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
		public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);
		public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) {
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void Rotate(Vector3 axis, float angle) => lr = lr * Quaternion.AngleAxis(angle, axis);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { var d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp); }
		public void LookAt(Transform target) => LookAt(target.position);

		public Transform parent { get => parentRaw; set => SetParent(value, true); }
		public Transform root => parentRaw == null ? this : parentRaw.root;
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, parentRaw)) return;
			if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a transform a child of itself or of its children."); return; }
			SetParentRaw(p, worldPositionStays);
			EngineLoop.RefreshTree(gameObject);
		}
		internal void SetParentRaw(Transform p, bool worldPositionStays) {
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			parentRaw?.children.Remove(this);
			parentRaw = p;
			p?.children.Add(this);
			if (worldPositionStays) { position = wp; rotation = wr; ls = p == null ? ws : Div(ws, p.lossyScale); }
		}
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentRaw) if (ReferenceEquals(t, p)) return true; return false; }
		public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// In this stub a root transform always gives 0, unlike Unity, which gives its index among
		/// the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() => parentRaw == null ? 0 : parentRaw.children.IndexOf(this);
		/// <summary>
		/// In this stub this does nothing on a root transform, unlike Unity, which reorders the
		/// scene's root objects. Clamping the index to the list sends int.MaxValue to the end.
		/// </summary>
		public void SetSiblingIndex(int index) { if (parentRaw == null) return; var l = parentRaw.children; l.Remove(this); l.Insert(Mathf.Clamp(index, 0, l.Count), this); }
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public Transform Find(string n) {
			var t = this;
			foreach (var part in n.Split('/')) {
				t = t.children.FirstOrDefault(c => !c.destroyed && c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
