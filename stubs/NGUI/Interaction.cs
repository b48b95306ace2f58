// Stand-in for NGUI's event and input classes (EventDelegate, UIEventListener, UIButton, UIPopupList, UICamera, drag-drop, NGUITools). Clicks arrive as SendMessage("OnClick").
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate {
	public delegate void Callback();
	internal Callback mCallback;
	public bool oneShot;

	public EventDelegate(Callback call) { mCallback = call; }

	public bool Execute() {
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false) {
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.mCallback == callback) return d;
		EventDelegate ed = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(ed);
		return ed;
	}

	public static void Execute(List<EventDelegate> list) {
		if (list == null) return;
		for (int i = 0; i < list.Count; ) {
			EventDelegate d = list[i];
			if (d != null) {
				d.Execute();
				if (i >= list.Count) break;
				if (list[i] != d) continue;
				if (d.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}
}

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public VoidDelegate onClick;
	public BoolDelegate onPress;

	protected void OnClick() { if (onClick != null) onClick(gameObject); }
	protected void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIButtonColor : MonoBehaviour {
	public enum State { Normal, Hover, Pressed, Disabled }
	protected State mState = State.Normal;
	public State state { get { return mState; } set { SetState(value, false); } }
	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }
	public virtual void SetState(State state, bool instant) { mState = state; }
	protected virtual void OnPress(bool isPressed) { if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false); }
}

// Shows normal/hover/pressed/disabledSprite on its own UISprite by state. isEnabled follows its collider (3D, else 2D) when it has one, else its enabled flag.
public class UIButton : UIButtonColor {
	public static UIButton current;
	public string hoverSprite, pressedSprite, disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	string mNormalSprite;
	UISprite mSprite;

	UISprite sprite {
		get {
			if (mSprite == null) {
				mSprite = GetComponent<UISprite>();
				if (mSprite != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = mSprite.spriteName;
			}
			return mSprite;
		}
	}

	protected virtual void Awake() { UISprite s = sprite; }

	public string normalSprite {
		get { UISprite s = sprite; return mNormalSprite; }
		set {
			UISprite s = sprite;
			bool showing = s != null && !string.IsNullOrEmpty(mNormalSprite) && mNormalSprite == s.spriteName;
			mNormalSprite = value;
			if (showing || mState == State.Normal) SetSprite(value);
		}
	}

	public override bool isEnabled {
		get {
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			if (col != null) return col.enabled;
			Collider2D c2d = GetComponent<Collider2D>();
			return c2d == null || c2d.enabled;
		}
		set {
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			Collider2D c2d = col == null ? GetComponent<Collider2D>() : null;
			if (col != null) col.enabled = value;
			else if (c2d != null) c2d.enabled = value;
			else { enabled = value; return; }
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public override void SetState(State state, bool instant) {
		base.SetState(state, instant);
		switch (state) {
			case State.Normal: SetSprite(mNormalSprite); break;
			case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite); break;
			case State.Pressed: SetSprite(pressedSprite); break;
			case State.Disabled: SetSprite(disabledSprite); break;
		}
	}

	protected void SetSprite(string sp) {
		UISprite s = sprite;
		if (s != null && !string.IsNullOrEmpty(sp)) s.spriteName = sp;
	}

	protected virtual void OnClick() {
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); } finally { current = null; }
	}
}

// Setting value (non-null) runs onChange with UIPopupList.current set to this list.
public class UIPopupList : MonoBehaviour {
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mSelectedItem;

	public string value {
		get { return mSelectedItem; }
		set {
			mSelectedItem = value;
			if (value == null || current == this) return;
			UIPopupList old = current;
			current = this;
			try { EventDelegate.Execute(onChange); } finally { current = old; }
		}
	}
}

// Raycast casts a ray from currentCamera (else Camera.main) through the screen point with Physics.Raycast, so it returns the hit a test queued (on its layer, see below).
public class UICamera : MonoBehaviour {
	public static Camera currentCamera;
	public static RaycastHit lastHit;
	public static GameObject hoveredObject;

	protected virtual void Awake() { if (currentCamera == null) currentCamera = GetComponent<Camera>(); }
	protected virtual void OnDestroy() { if (currentCamera != null && currentCamera.gameObject == gameObject) currentCamera = null; }

	// Like NGUI, only a scene with a UICamera has UI to hit: without one nothing is hit and no queued hit is taken.
	// The UI camera's probe sees only the UI: it takes the queued hit only when its collider is on the layer of the UICamera's own GameObject; a hit on another layer stays queued for the world.
	public static bool Raycast(Vector3 inPos) {
		UICamera ui = FindObjectOfType<UICamera>();
		if (ui == null) { lastHit = new RaycastHit(); return false; }
		Camera cam = currentCamera != null ? currentCamera : Camera.main;
		Ray ray = cam != null ? cam.ScreenPointToRay(inPos) : new Ray(inPos, Vector3.forward);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << ui.gameObject.layer)) { lastHit = hit; hoveredObject = hit.collider != null ? hit.collider.gameObject : null; return true; }
		lastHit = new RaycastHit();
		return false;
	}
}

public class UIDragDropRoot : MonoBehaviour {
	public static Transform root;
	protected virtual void OnEnable() { root = transform; }
	protected virtual void OnDisable() { if (root == transform) root = null; }
}

// NGUI's drag messages: OnDragStart (clones when cloneOnDrag; later messages go to the clone), OnDrag(Vector2 delta) moves it, OnDragEnd drops it on UICamera.hoveredObject.
// Tests may also send "OnDragDropStart" / "OnDragDropRelease" (with the surface) directly.
public class UIDragDropItem : MonoBehaviour {
	public bool cloneOnDrag;
	protected Transform mTrans, mParent;
	protected Collider mCollider;
	protected Collider2D mCollider2D;
	protected UIButton mButton;
	protected UIRoot mRoot;
	protected UIGrid mGrid;
	protected UITable mTable;
	protected bool mDragging;
	UIDragDropItem mClone;

	protected virtual void Start() {
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mCollider2D = GetComponent<Collider2D>();
		mButton = GetComponent<UIButton>();
	}

	protected virtual void OnDragStart() {
		if (!enabled || mDragging) return;
		if (cloneOnDrag) {
			GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
			item.Start();
			item.mDragging = true;
			mClone = item;
			item.OnDragDropStart();
		} else {
			mDragging = true;
			OnDragDropStart();
		}
	}

	protected virtual void OnDrag(Vector2 delta) {
		if (mClone != null) mClone.OnDrag(delta);
		else if (mDragging) mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	protected virtual void OnDragEnd() {
		if (mClone != null) { UIDragDropItem c = mClone; mClone = null; c.OnDragEnd(); return; }
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void OnDragDropStart() {
		if (mButton != null) mButton.isEnabled = false;
		else if (mCollider != null) mCollider.enabled = false;
		else if (mCollider2D != null) mCollider2D.enabled = false;
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
		Vector3 pos = mTrans.localPosition;
		pos.z = 0f;
		mTrans.localPosition = pos;
		TweenPosition tp = GetComponent<TweenPosition>();
		if (tp != null) tp.enabled = false;
		SpringPosition sp = GetComponent<SpringPosition>();
		if (sp != null) sp.enabled = false;
		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;
	}

	// As NGUI without a UIDragDropContainer under the surface: the item goes back under mParent (a clone is destroyed).
	protected virtual void OnDragDropRelease(GameObject surface) {
		mDragging = false;
		if (cloneOnDrag) { NGUITools.Destroy(gameObject); return; }
		if (mButton != null) mButton.isEnabled = true;
		else if (mCollider != null) mCollider.enabled = true;
		else if (mCollider2D != null) mCollider2D.enabled = true;
		mTrans.parent = mParent;
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;
	}
}

public static class NGUITools {
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// Detaches a GameObject from its parent at once, then destroys it (at the end of the step).
	public static void Destroy(Object obj) {
		if (obj == null) return;
		GameObject go = obj is Transform ? ((Transform)obj).gameObject : obj as GameObject;
		if (go != null) { go.transform.parent = null; Object.Destroy(go); }
		else Object.Destroy(obj);
	}

	// A player build (not the editor): NGUI destroys at the end of the step.
	public static void DestroyImmediate(Object obj) { if (obj != null) Object.Destroy(obj); }

	public static T FindInParents<T>(Transform trans) where T : Component {
		for (; trans != null; trans = trans.parent) {
			T comp = trans.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static void MarkParentAsChanged(GameObject go) { }

	public static int RandomRange(int min, int max) {
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}
}
