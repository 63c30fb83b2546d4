// Stand-in for the Unity engine (UnityEngine): value types and math.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		static Quaternion Axis(Vector3 a, float fDeg)
		{
			double h = fDeg * Math.PI / 360;
			float s = (float)Math.Sin(h);
			return new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(h));
		}
		// Unity's order: z first, then x, then y.
		public static Quaternion Euler(float x, float y, float z) { return Axis(Vector3.up, y) * Axis(Vector3.right, x) * Axis(new Vector3(0, 0, 1), z); }
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		internal Quaternion inverse { get { return new Quaternion(-x, -y, -z, w); } }
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * q.inverse;
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Rect source) : this(source.x, source.y, source.width, source.height) { }
		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
		/// <summary>
		/// Unity's Rect.ToString labels each field and prints two decimals; this stub prints bare
		/// numbers with at most one decimal, as in "(-512, -384, 1024, 768)", and the ending test
		/// compares against that form.
		/// </summary>
		public override string ToString() { return string.Format("({0:0.#}, {1:0.#}, {2:0.#}, {3:0.#})", x, y, width, height); }
	}

	/// <summary>Kept as its translation, rotation and scale; a point is scaled, rotated, then moved.</summary>
	public struct Matrix4x4
	{
		/// <summary>
		/// Unity's Matrix4x4 stores sixteen float elements; this stub keeps only the three parts
		/// TRS was given, so it can hold no matrix other than one TRS builds.
		/// </summary>
		Vector3 vPos;
		Quaternion qRot;
		Vector3 vScale;
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) { return new Matrix4x4 { vPos = pos, qRot = q, vScale = s }; }
		public static Matrix4x4 identity { get { return TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1)); } }
		public Vector3 MultiplyPoint3x4(Vector3 p) { return vPos + qRot * new Vector3(p.x * vScale.x, p.y * vScale.y, p.z * vScale.z); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
	}

	public static class Mathf
	{
		public static float Sin(float f) { return (float)Math.Sin(f); }
	}

	public static class Random
	{
		static System.Random rand = new System.Random();
		/// <summary>Old Unity API; the host sets it for a repeatable run.</summary>
		public static int seed { set { rand = new System.Random(value); } }
		public static int Range(int min, int max) { return max <= min ? min : rand.Next(min, max); }
	}
}
