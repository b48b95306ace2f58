// Stand-in for NGUI's layout and scrolling (UIGrid, UITable, UIWrapContent, UIScrollView, UICenterOnChild/OnClick, SpringPanel, SpringPosition): positions are computed for real.
using System.Collections.Generic;
using UnityEngine;

// Children (in order; inactive ones skipped when hideInactive) are placed in cells of cellWidth x cellHeight, maxPerLine per row (0 = one line), then shifted by the pivot. Start and Update (when repositionNow) call Reposition.
public class UIGrid : MonoBehaviour {
	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f, cellHeight = 200f;
	public bool hideInactive;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	protected bool mReposition;

	// As NGUI: setting false does not cancel a pending reposition.
	public bool repositionNow { get { return mReposition; } set { if (value) { mReposition = true; enabled = true; } } }

	protected virtual void Start() { Reposition(); }
	protected virtual void Update() { if (mReposition) Reposition(); }

	public List<Transform> GetChildList() {
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i) {
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	public virtual void Reposition() {
		mReposition = false;
		List<Transform> list = GetChildList();
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list) {
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (pivot == UIWidget.Pivot.TopLeft) return;
		Vector2 po = PivotOffset(pivot);
		int cols = arrangement == Arrangement.Horizontal ? maxX : maxY, rows = arrangement == Arrangement.Horizontal ? maxY : maxX;
		float fx = Mathf.Lerp(0f, cols * cellWidth, po.x), fy = Mathf.Lerp(-rows * cellHeight, 0f, po.y);
		foreach (Transform t in list) {
			Vector3 pos = t.localPosition;
			pos.x -= fx;
			pos.y -= fy;
			t.localPosition = pos;
		}
	}

	public static Vector2 PivotOffset(UIWidget.Pivot p) {
		int i = (int)p;
		return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
	}
}

// Lays children out in a column (columns = 0) or rows of `columns`, padding apart, using each child's UIWidget size (else 0).
public class UITable : MonoBehaviour {
	public int columns;
	public Vector2 padding = Vector2.zero;
	protected bool mReposition;
	public bool repositionNow { get { return mReposition; } set { if (value) { mReposition = true; enabled = true; } } }

	protected virtual void Start() { Reposition(); }
	protected virtual void Update() { if (mReposition) Reposition(); }

	public virtual void Reposition() {
		mReposition = false;
		float x = 0f, y = 0f, rowH = 0f;
		int col = 0;
		for (int i = 0; i < transform.childCount; ++i) {
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			UIWidget w = t.GetComponent<UIWidget>();
			float cw = w != null ? w.width : 0f, ch = w != null ? w.height : 0f;
			t.localPosition = new Vector3(x + padding.x, -y - padding.y, t.localPosition.z);
			rowH = Mathf.Max(rowH, ch + 2f * padding.y);
			if (columns > 0 && ++col < columns) x += cw + 2f * padding.x;
			else { col = 0; x = 0f; y += rowH; rowH = 0f; }
		}
	}
}

public class UIScrollView : MonoBehaviour {
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public Movement movement = Movement.Horizontal;
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	// Moves the scroll view's transform and shifts its panel's clip offset the opposite way, so the clipped area stays put.
	public virtual void MoveRelative(Vector3 relative) {
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
	}
}

// SortAlphabetically orders the children by name and places them itemSize apart (along x, or down y under a vertical UIScrollView). No wrapping while scrolling.
public class UIWrapContent : MonoBehaviour {
	public int itemSize = 100;
	public bool cullContent = true;

	public void SortAlphabetically() {
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i) children.Add(transform.GetChild(i));
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(transform);
		bool horizontal = sv == null || sv.movement != UIScrollView.Movement.Vertical;
		for (int i = 0; i < children.Count; ++i)
			children[i].localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
	}
}

// Begin moves the panel to the position at once (shifting clipOffset as a scroll does) and returns the component.
public class SpringPanel : MonoBehaviour {
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength) {
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		Vector3 offset = pos - go.transform.localPosition;
		go.transform.localPosition = pos;
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset -= new Vector2(offset.x, offset.y);
		sp.enabled = false;
		return sp;
	}
}

// Springs its localPosition towards target (NGUI's spring lerp) and disables itself on arrival.
public class SpringPosition : MonoBehaviour {
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	protected virtual void Update() {
		float ms = Mathf.Round(Mathf.Min(Time.deltaTime, 1f) * 1000f);
		float f = 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
		Vector3 pos = Vector3.Lerp(transform.localPosition, target, f);
		if ((pos - target).sqrMagnitude < 0.01f) { pos = target; enabled = false; }
		transform.localPosition = pos;
	}
}

// CenterOn moves the panel above so that the target sits at the panel's clip centre, and records centeredObject.
public class UICenterOnChild : MonoBehaviour {
	public float springStrength = 8f;
	GameObject mCenteredObject;
	public GameObject centeredObject { get { return mCenteredObject; } }

	public void CenterOn(Transform target) {
		UIPanel panel = NGUITools.FindInParents<UIPanel>(transform);
		if (target == null || panel == null) { mCenteredObject = null; return; }
		mCenteredObject = target.gameObject;
		Transform pt = panel.cachedTransform;
		Vector3 offset = pt.InverseTransformPoint(target.position) - new Vector3(panel.baseClipRegion.x + panel.clipOffset.x, panel.baseClipRegion.y + panel.clipOffset.y, 0f);
		UIScrollView sv = panel.GetComponent<UIScrollView>();
		if (sv != null && sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		if (sv != null && sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		SpringPanel.Begin(panel.cachedGameObject, pt.localPosition - offset, springStrength);
	}
}

public class UICenterOnClick : MonoBehaviour {
	protected virtual void OnClick() {
		UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>(transform);
		if (center != null && center.enabled) center.CenterOn(transform);
	}
}
