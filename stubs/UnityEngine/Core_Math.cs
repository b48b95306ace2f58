// Stand-in for UnityEngine's maths types (Vector2/3/4, Quaternion, Mathf, Color, Color32, Rect, Random, Matrix4x4, Ray): real maths, Unity conventions.
using System;

namespace UnityEngine {
	/// <summary>
	/// Plain structs and static helpers carry the vector, rotation, colour, rect, random and matrix
	/// maths; the comments below note where results differ from Unity's.
	/// </summary>
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public static Vector2 up => new Vector2(0, 1);
		public static Vector2 down => new Vector2(0, -1);
		public static Vector2 left => new Vector2(-1, 0);
		public static Vector2 right => new Vector2(1, 0);
		public float this[int i] { get => i == 0 ? x : y; set { if (i == 0) x = value; else y = value; } }
		public void Set(float x, float y) { this.x = x; this.y = y; }
		public float sqrMagnitude => x * x + y * y;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize() { this = normalized; }
		public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector2 MoveTowards(Vector2 c, Vector2 t, float d) { Vector2 v = t - c; float m = v.magnitude; return m <= d || m == 0 ? t : c + v / m * d; }
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => a * d;
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override bool Equals(object o) => o is Vector2 v && x.Equals(v.x) && y.Equals(v.y);
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => $"({x:F1}, {y:F1})";
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);
		public float this[int i] { get => i == 0 ? x : i == 1 ? y : z; set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; } }
		public void Set(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize() { this = normalized; }
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static float Angle(Vector3 a, Vector3 b) {
			float d = (float)Math.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
			return d < 1e-15f ? 0 : (float)Math.Acos(Mathf.Clamp(Dot(a, b) / d, -1, 1)) * Mathf.Rad2Deg;
		}
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector3 MoveTowards(Vector3 c, Vector3 t, float d) { Vector3 v = t - c; float m = v.magnitude; return m <= d || m == 0 ? t : c + v / m * d; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Vector4 {
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Vector4 zero => new Vector4(0, 0, 0, 0);
		public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0);
		public static implicit operator Vector3(Vector4 v) => new Vector3(v.x, v.y, v.z);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1}, {w:F1})";
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
		public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		public static Quaternion Inverse(Quaternion q) { float n = Dot(q, q); return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n); }
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			axis = axis.normalized; float h = angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}
		// Unity order: rotate about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
		public Vector3 eulerAngles {
			get {
				float sx = 2 * (w * x - y * z);
				float ex = Math.Abs(sx) >= 0.99999f ? Math.Sign(sx) * 90f : (float)Math.Asin(sx) * Mathf.Rad2Deg;
				float ey, ez = 0;
				if (Math.Abs(sx) >= 0.99999f) ey = (float)Math.Atan2(2 * (w * y - x * z), 1 - 2 * (y * y + z * z)) * Mathf.Rad2Deg;
				else {
					ey = (float)Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)) * Mathf.Rad2Deg;
					ez = (float)Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)) * Mathf.Rad2Deg;
				}
				return new Vector3(Mathf.Repeat(ex, 360), Mathf.Repeat(ey, 360), Mathf.Repeat(ez, 360));
			}
			set { this = Euler(value); }
		}
		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
		public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
			// A zero forward vector gives identity here with no message, whereas Unity also logs
			// that the look rotation viewing vector is zero.
			Vector3 f = forward.normalized; if (f == Vector3.zero) return identity;
			Vector3 r = Vector3.Cross(up, f).normalized; if (r == Vector3.zero) r = Vector3.Cross(Vector3.forward, f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			float tr = r.x + u.y + f.z;
			if (tr > 0) { float s = (float)Math.Sqrt(tr + 1) * 2; return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4); }
			if (r.x > u.y && r.x > f.z) { float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2; return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
			if (u.y > f.z) { float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2; return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s); }
			{ float s = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2; return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s); }
		}
		static Quaternion Norm(Quaternion q) { float m = (float)Math.Sqrt(Dot(q, q)); return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m); }
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp01(t); if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return Norm(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp01(t); float d = Dot(a, b);
			if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
			if (d > 0.9995f) return Lerp(a, b, t);
			float th = (float)Math.Acos(d), s = (float)Math.Sin(th), wa = (float)Math.Sin((1 - t) * th) / s, wb = (float)Math.Sin(t * th) / s;
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}
		/// <summary>
		/// There is no snap to zero here: Unity returns 0 once its dot test calls the rotations
		/// equal, but this acos still yields a small angle, e.g. a dot of 0.9999995 gives about
		/// 0.11 degrees instead of 0.
		/// </summary>
		public static float Angle(Quaternion a, Quaternion b) => (float)Math.Acos(Math.Min(Math.Abs(Dot(a, b)), 1f)) * 2 * Mathf.Rad2Deg;
		public override bool Equals(object o) => o is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		public override int GetHashCode() => HashCode.Combine(x, y, z, w);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1}, {w:F1})";
	}

	public static class Mathf {
		public const float PI = (float)Math.PI, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI, Infinity = float.PositiveInfinity, NegativeInfinity = float.NegativeInfinity, Epsilon = float.Epsilon;
		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
		public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0;
		public static float MoveTowards(float c, float t, float d) => Math.Abs(t - c) <= d ? t : c + Math.Sign(t - c) * d;
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Tan(float f) => (float)Math.Tan(f);
		public static float Asin(float f) => (float)Math.Asin(f);
		public static float Acos(float f) => (float)Math.Acos(f);
		public static float Atan(float f) => (float)Math.Atan(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Exp(float p) => (float)Math.Exp(p);
		public static float Log(float f) => (float)Math.Log(f);
		public static float Log(float f, float p) => (float)Math.Log(f, p);
		public static float Log10(float f) => (float)Math.Log10(f);
		public static float Sign(float f) => f >= 0 ? 1f : -1f;
		public static float Floor(float f) => (float)Math.Floor(f);
		public static float Ceil(float f) => (float)Math.Ceiling(f);
		public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
		public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0, length);
		public static float PingPong(float t, float length) { t = Repeat(t, length * 2); return length - Math.Abs(t - length); }
		public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8);
		public static float DeltaAngle(float c, float t) { float d = Repeat(t - c, 360); return d > 180 ? d - 360 : d; }
		public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = -2 * t * t * t + 3 * t * t; return to * t + from * (1 - t); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color white => new Color(1, 1, 1, 1);
		public static Color black => new Color(0, 0, 0, 1);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color green => new Color(0, 1, 0, 1);
		public static Color blue => new Color(0, 0, 1, 1);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
		public static Color grey => gray;
		public static Color cyan => new Color(0, 1, 1, 1);
		public static Color magenta => new Color(1, 0, 1, 1);
		public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t); }
		public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
		public static Color operator *(Color x, float f) => new Color(x.r * f, x.g * f, x.b * f, x.a * f);
		public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
		/// <summary>
		/// All four channels are compared exactly; Unity compares colours as Vector4s with a small
		/// tolerance, so values off only by rounding can be equal there and unequal here.
		/// </summary>
		public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
		public static bool operator !=(Color x, Color y) => !(x == y);
		public override bool Equals(object o) => o is Color c && c == this;
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		public static implicit operator Color32(Color c) {
			static byte B(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);
			return new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
		}
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin { get => x; set { width += x - value; x = value; } }
		public float yMin { get => y; set { height += y - value; y = value; } }
		public float xMax { get => x + width; set => width = value - x; }
		public float yMax { get => y + height; set => height = value - y; }
		public Vector2 position { get => new Vector2(x, y); set { x = value.x; y = value.y; } }
		public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
		public Vector2 center => new Vector2(x + width / 2, y + height / 2);
		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
		public bool Contains(Vector3 p) => Contains((Vector2)p);
		public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		public static bool operator !=(Rect a, Rect b) => !(a == b);
		public override bool Equals(object o) => o is Rect r && r == this;
		public override int GetHashCode() => HashCode.Combine(x, y, width, height);
		public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
	}

	public static class Random {
		static System.Random rng = new System.Random();
		public static void InitState(int seed) => rng = new System.Random(seed);
		public static int seed { set => InitState(value); }
		/// <summary>
		/// NextDouble never returns 1, so value lies in [0, 1) and the float Range below never
		/// returns max; Unity documents both as inclusive of the upper end.
		/// </summary>
		public static float value => (float)rng.NextDouble();
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static Vector2 insideUnitCircle { get { float a = Range(0, 2 * Mathf.PI), r = Mathf.Sqrt(value); return new Vector2(r * Mathf.Cos(a), r * Mathf.Sin(a)); } }
	}

	public struct Matrix4x4 {
		float[] m; // column-major, m[row + 4 * col]
		float[] M => m ?? new float[16];
		public float this[int row, int col] { get => M[row + 4 * col]; set { m = (float[])M.Clone(); m[row + 4 * col] = value; } }
		public static Matrix4x4 identity => new Matrix4x4 { m = new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 } };
		public static Matrix4x4 zero => new Matrix4x4 { m = new float[16] };
		public static Matrix4x4 TRS(Vector3 t, Quaternion q, Vector3 s) {
			var r = zero; var c = new[] { q * new Vector3(s.x, 0, 0), q * new Vector3(0, s.y, 0), q * new Vector3(0, 0, s.z), t };
			for (int col = 0; col < 4; col++) { r.m[4 * col] = c[col].x; r.m[1 + 4 * col] = c[col].y; r.m[2 + 4 * col] = c[col].z; }
			r.m[15] = 1; return r;
		}
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
			var r = zero;
			for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) { float s = 0; for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j]; r.m[i + 4 * j] = s; }
			return r;
		}
		public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
			this[0, 0] * p.x + this[0, 1] * p.y + this[0, 2] * p.z + this[0, 3],
			this[1, 0] * p.x + this[1, 1] * p.y + this[1, 2] * p.z + this[1, 3],
			this[2, 0] * p.x + this[2, 1] * p.y + this[2, 2] * p.z + this[2, 3]);
		public Vector3 MultiplyPoint(Vector3 p) {
			float w = this[3, 0] * p.x + this[3, 1] * p.y + this[3, 2] * p.z + this[3, 3];
			return MultiplyPoint3x4(p) / w;
		}
		public Vector3 MultiplyVector(Vector3 v) => MultiplyPoint3x4(v) - MultiplyPoint3x4(Vector3.zero);
	}

	public struct Ray {
		Vector3 dir;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 origin { get; set; }
		public Vector3 direction { get => dir; set => dir = value.normalized; }
		public Vector3 GetPoint(float distance) => origin + dir * distance;
	}
}
