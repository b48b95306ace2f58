// Stand-in for UnityEngine's Camera, renderers, Mesh, Material, Shader, textures, Sprite, GUIText, ParticleSystem and WebCamTexture (no drawing; keeps the state set, real mesh/pixel arrays, camera projection maths).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Camera : Behaviour {
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main {
			get {
				Camera first = null;
				foreach (Camera c in FindObjectsOfType<Camera>()) {
					if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				// With no camera tagged MainCamera, this stub falls back to the first enabled,
				// active camera it finds, unlike Unity, which then returns null.
				return first;
			}
		}

		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		public float aspect => pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f;

		float HalfHeight(float depthZ) => orthographic ? orthographicSize : depthZ * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Rect pr = pixelRect;
			float hh = HalfHeight(l.z), hw = hh * aspect;
			if (hh == 0) return new Vector3(pr.x + pr.width * 0.5f, pr.y + pr.height * 0.5f, l.z);
			return new Vector3(pr.x + (l.x / hw + 1f) * 0.5f * pr.width, pr.y + (l.y / hh + 1f) * 0.5f * pr.height, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Rect pr = pixelRect;
			float hh = HalfHeight(position.z), hw = hh * aspect;
			float lx = pr.width > 0 ? ((position.x - pr.x) / pr.width * 2f - 1f) * hw : 0f;
			float ly = pr.height > 0 ? ((position.y - pr.y) / pr.height * 2f - 1f) * hh : 0f;
			return transform.position + transform.rotation * new Vector3(lx, ly, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 a = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
			Vector3 b = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), b - a);
		}
	}

	public class Shader : Object {
		Shader() { }
		/// <summary>
		/// Here any name gives a new Shader, even a name no shader has, unlike Unity, which returns
		/// null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object {
		Dictionary<string, object> props = new Dictionary<string, object> { ["_Color"] = Color.white };
		public Shader shader;
		internal Renderer owner;

		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			props = new Dictionary<string, object>(source.props);
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		// Copy-on-write so a memberwise clone of this material never shares its properties.
		void Set(string n, object v) { props = new Dictionary<string, object>(props) { [n] = v }; }
		T Get<T>(string n) => props.TryGetValue(n, out object v) && v is T t ? t : default;

		/// <summary>
		/// Here this is true only for _Color and for names already set on this material, unlike
		/// Unity, which answers from the properties the shader declares.
		/// </summary>
		public bool HasProperty(string name) => props.ContainsKey(name);
		public void SetFloat(string name, float value) => Set(name, value);
		public float GetFloat(string name) => Get<float>(name);
		public void SetColor(string name, Color value) => Set(name, value);
		public Color GetColor(string name) => Get<Color>(name);
		public void SetTexture(string name, Texture value) => Set(name, value);
		public Texture GetTexture(string name) => Get<Texture>(name);
	}

	public class Renderer : Component {
		Material[] mats = new Material[0];
		public bool enabled { get; set; } = true;

		public Material sharedMaterial {
			get => mats.Length > 0 ? mats[0] : null;
			set { Material[] a = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1]; a[0] = value; mats = a; }
		}

		public Material[] sharedMaterials {
			get => (Material[])mats.Clone();
			set => mats = value == null ? new Material[0] : (Material[])value.Clone();
		}

		// Like Unity, reading material(s) gives this renderer its own copies, once.
		public Material[] materials {
			get {
				Material[] a = (Material[])mats.Clone();
				for (int i = 0; i < a.Length; i++)
					if (a[i] != null && !ReferenceEquals(a[i].owner, this)) a[i] = new Material(a[i]) { name = a[i].name + " (Instance)", owner = this };
				mats = a;
				return (Material[])a.Clone();
			}
			set => sharedMaterials = value;
		}

		public Material material {
			get {
				if (mats.Length == 0) mats = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
				return materials[0];
			}
			set => sharedMaterial = value;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer {
		Transform[] mBones = new Transform[0];
		public Transform rootBone;
		public Mesh sharedMesh;
		public Transform[] bones { get => (Transform[])mBones.Clone(); set => mBones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		/// <summary>
		/// Reading mesh here returns the shared mesh itself, so edits through it change every
		/// filter that shares that mesh. Unity first gives this filter its own copy.
		/// </summary>
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public struct BoneWeight {
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}

	public struct CombineInstance {
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public sealed class Mesh : Object {
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		BoneWeight[] weights = new BoneWeight[0];
		Matrix4x4[] poses = new Matrix4x4[0];
		List<int[]> subs = new List<int[]> { new int[0] };

		public Mesh() { }

		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])(value ?? new Vector3[0]).Clone(); }
		public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])(value ?? new Vector2[0]).Clone(); }
		public BoneWeight[] boneWeights { get => (BoneWeight[])weights.Clone(); set => weights = (BoneWeight[])(value ?? new BoneWeight[0]).Clone(); }
		public Matrix4x4[] bindposes { get => (Matrix4x4[])poses.Clone(); set => poses = (Matrix4x4[])(value ?? new Matrix4x4[0]).Clone(); }
		public int vertexCount => verts.Length;
		/// <summary>
		/// This stub stores the indices without checking them against vertexCount, unlike Unity,
		/// which rejects triangles that point past the vertex array.
		/// </summary>
		public int[] triangles { get => subs.SelectMany(s => s).ToArray(); set => subs = new List<int[]> { (int[])(value ?? new int[0]).Clone() }; }

		public int subMeshCount {
			get => subs.Count;
			set { var s = new List<int[]>(subs.Take(value)); while (s.Count < value) s.Add(new int[0]); subs = s; }
		}

		public int[] GetTriangles(int submesh) => (int[])subs[submesh].Clone();

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true) {
			var v = new List<Vector3>();
			var uv = new List<Vector2>();
			var s = new List<int[]>();
			foreach (CombineInstance ci in combine) {
				if (ci.mesh == null) continue;
				int b = v.Count;
				Mesh m = ci.mesh;
				v.AddRange(useMatrices ? m.verts.Select(p => ci.transform.MultiplyPoint3x4(p)) : m.verts);
				uv.AddRange(m.uvs.Length == m.verts.Length ? m.uvs : new Vector2[m.verts.Length]);
				int[] t = ci.subMeshIndex >= 0 && ci.subMeshIndex < m.subs.Count ? m.subs[ci.subMeshIndex] : new int[0];
				s.Add(t.Select(i => i + b).ToArray());
			}
			verts = v.ToArray();
			uvs = uv.ToArray();
			subs = mergeSubMeshes ? new List<int[]> { s.SelectMany(t => t).ToArray() } : s;
		}
	}

	public class Texture : Object {
		protected int w = 64, h = 64;
		public virtual int width => w;
		public virtual int height => h;
	}

	public class Texture2D : Texture {
		Color[] px;
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		Texture2D() { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { w = width; h = height; this.format = format; }

		Color[] Px => px ??= new Color[w * h];

		static Texture2D white;
		public static Texture2D whiteTexture {
			get {
				if (white == null) { white = new Texture2D(4, 4) { name = "UnityWhite" }; white.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray()); }
				return white;
			}
		}

		public Color[] GetPixels() => (Color[])Px.Clone();

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
			if (x < 0 || y < 0 || x + blockWidth > w || y + blockHeight > h) throw new ArgumentException("Texture2D.GetPixels: block out of bounds");
			var r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) Array.Copy(Px, (y + j) * w + x, r, j * blockWidth, blockWidth);
			return r;
		}

		public void SetPixels(Color[] colors) {
			if (colors.Length != w * h) throw new ArgumentException("Texture2D.SetPixels: array size does not match the texture");
			px = (Color[])colors.Clone();
		}

		/// <summary>
		/// This stub has nothing to upload: pixel writes are already what GetPixels and EncodeToPNG
		/// read, so leaving out Apply changes nothing here, while Unity needs it before a change
		/// shows on screen.
		/// </summary>
		public void Apply() { }

		// The stand-in's screen is black: the read rectangle becomes black pixels.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) {
			Color[] p = Px;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++) {
					int x = destX + i, y = destY + j;
					if (x < w && y < h && x >= 0 && y >= 0) p[y * w + x] = Color.black;
				}
		}

		// Decodes a PNG (StbImageSharp); PNG rows run top to bottom, the texture's row 0 is the bottom one.
		public bool LoadImage(byte[] data) {
			// This stub decodes only PNG data: anything without the PNG signature, JPG included,
			// returns false, unlike Unity, which also loads JPG.
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			w = img.Width;
			h = img.Height;
			format = img.SourceComp == StbImageSharp.ColorComponents.RedGreenBlue ? TextureFormat.RGB24 : TextureFormat.RGBA32;
			px = new Color[w * h];
			byte[] d = img.Data;
			for (int i = 0; i < w * h; i++) px[(h - 1 - i / w) * w + i % w] = new Color(d[4 * i] / 255f, d[4 * i + 1] / 255f, d[4 * i + 2] / 255f, d[4 * i + 3] / 255f);
			return true;
		}

		// A PNG (StbImageWriteSharp; 8-bit RGB for RGB24, else RGBA) of the pixels, top row first.
		public byte[] EncodeToPNG() {
			bool rgb = format == TextureFormat.RGB24;
			int bpp = rgb ? 3 : 4;
			var data = new byte[w * h * bpp];
			for (int i = 0; i < w * h; i++) {
				Color c = Px[(h - 1 - i / w) * w + i % w];
				float[] ch = { c.r, c.g, c.b, c.a };
				for (int k = 0; k < bpp; k++) data[i * bpp + k] = (byte)Math.Round(Mathf.Clamp01(ch[k]) * 255f);
			}
			var png = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(data, w, h, rgb ? StbImageWriteSharp.ColorComponents.RedGreenBlue : StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
			return png.ToArray();
		}

		// Packs the textures side by side in one row; returns their UV rectangles in this atlas.
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize = 2048) {
			// This stub ignores maximumAtlasSize, so the single row can grow wider than it, unlike
			// Unity, which scales the textures down to fit.
			int W = Math.Max(1, textures.Sum(t => t == null ? 0 : t.width) + padding * Math.Max(0, textures.Length - 1));
			int H = Math.Max(1, textures.Length == 0 ? 1 : textures.Max(t => t == null ? 0 : t.height));
			var dst = new Color[W * H];
			var rects = new Rect[textures.Length];
			int x = 0;
			for (int i = 0; i < textures.Length; i++) {
				Texture2D t = textures[i];
				if (t == null) continue;
				Color[] src = t.Px;
				for (int j = 0; j < t.h; j++) Array.Copy(src, j * t.w, dst, j * W + x, t.w);
				rects[i] = new Rect((float)x / W, 0f, (float)t.w / W, (float)t.h / H);
				x += t.w + padding;
			}
			w = W; h = H; px = dst;
			return rects;
		}
	}

	public struct WebCamDevice {
		// Stand-in only constructor, for the device list a test sets.
		public WebCamDevice(string name, bool isFrontFacing) { this.name = name; this.isFrontFacing = isFrontFacing; }
		public string name { get; }
		public bool isFrontFacing { get; }
	}

	public class WebCamTexture : Texture {
		// Stand-in only: settable device list (empty by default).
		public static WebCamDevice[] devices { get; set; } = new WebCamDevice[0];
		public string deviceName { get; set; }
		public bool isPlaying { get; private set; }

		public WebCamTexture(string deviceName) { this.deviceName = deviceName; w = 640; h = 480; }

		public void Play() => isPlaying = true;
		public void Pause() => isPlaying = false;
		public void Stop() => isPlaying = false;
	}

	public sealed class Sprite : Object {
		Sprite() { }
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
	}

	public class GUIText : Behaviour {
		public string text;
		public int fontSize;
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

		public void Play() => Play(true);
		public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.isPlaying = true; }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.isPlaying = false; }
		public void Clear() { }
	}
}
