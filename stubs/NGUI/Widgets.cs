// Stand-in for NGUI's widgets and panels (no drawing; keeps the text, sprite names, colours, sizes and values the game sets).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }
	public abstract float alpha { get; set; }
	/// <summary>
	/// Does nothing in this stub, while NGUI's ResetAnchors recaches the rect's anchor targets.
	/// </summary>
	public void ResetAnchors() { }
}

public class UIWidget : UIRect {
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	protected Color mColor = Color.white;
	protected int mDepth, mWidth = 100, mHeight = 100;
	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 2); } }
	public int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 2); } }
	public void SetDimensions(int w, int h) { width = w; height = h; }
}

public class UILabel : UIWidget {
	string mText = "";
	public Color effectColor = Color.black;
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public abstract class UIBasicSprite : UIWidget {
	float mFillAmount = 1f;
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite {
	public UIAtlas atlas;
	public string spriteName;
}

public class UI2DSprite : UIBasicSprite {
	public Sprite sprite2D;
}

public class UITexture : UIBasicSprite {
	public Texture mainTexture;
}

public class UISpriteData {
	public string name = "Sprite";
}

public class UIAtlas : MonoBehaviour {
	public List<UISpriteData> spriteList = new List<UISpriteData>();
}

// Cycles the sibling UISprite through the atlas sprites whose names start with namePrefix (sorted), framesPerSecond per second.
public class UISpriteAnimation : MonoBehaviour {
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;
	protected UISprite mSprite;
	protected float mDelta;
	protected int mIndex;
	protected bool mActive = true;
	protected List<string> mSpriteNames = new List<string>();
	public bool isPlaying { get { return mActive; } }

	protected virtual void Start() { RebuildSpriteList(); }

	protected virtual void Update() {
		if (!mActive || mSpriteNames.Count <= 1 || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		if (rate < mDelta) {
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count) { mIndex = 0; mActive = loop; }
			if (mActive) mSprite.spriteName = mSpriteNames[mIndex];
		}
	}

	public void RebuildSpriteList() {
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (UISpriteData s in mSprite.atlas.spriteList)
			if (string.IsNullOrEmpty(namePrefix) || s.name.StartsWith(namePrefix)) mSpriteNames.Add(s.name);
		mSpriteNames.Sort();
	}
}

// baseClipRegion: x,y = centre, z,w = size of the clipped area (width/height read it).
public class UIPanel : UIRect {
	float mAlpha = 1f;
	public Vector2 clipOffset;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	/// <summary>
	/// This is always the clip size here, whereas NGUI's panel reports the screen size when it has
	/// no clipping.
	/// </summary>
	public float width { get { return baseClipRegion.z; } }
	public float height { get { return baseClipRegion.w; } }
}

public class UIRoot : MonoBehaviour { }

public class UIProgressBar : MonoBehaviour {
	float mValue = 1f;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour {
	string mValue = "";
	public string value { get { return mValue; } set { mValue = value ?? ""; } }
}
