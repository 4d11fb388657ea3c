// Stand-in for the engine's math types. Degrees, left-handed, Euler angles applied z, x, then y;
// quaternion and matrix work is handed on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }

		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? new Vector2(x / m, y / m) : zero; } }

		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float magnitude { get { return MathF.Sqrt(Dot(this, this)); } }

		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public void Normalize() { this = normalized; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static float SqrMagnitude(Vector3 v) { return Dot(v, v); }

		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static float Angle(Vector3 from, Vector3 to)
		{
			float d = MathF.Sqrt(SqrMagnitude(from) * SqrMagnitude(to));
			return d < 1e-15f ? 0 : MathF.Acos(Math.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static Vector3 ClampMagnitude(Vector3 v, float maxLength)
		{
			return v.magnitude > maxLength ? v.normalized * maxLength : v;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}

		internal N.Vector3 N { get { return new N.Vector3(x, y, z); } }

		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }

		public static float Dot(Vector4 a, Vector4 b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0); }
	}

	public struct Quaternion
	{
		internal N.Quaternion q;

		internal Quaternion(N.Quaternion q) { this.q = q; }

		public static Quaternion identity { get { return new Quaternion(N.Quaternion.Identity); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			return new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.N), angle * Mathf.Deg2Rad));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		/// <summary>A rotation whose forward is the given direction and whose up leans to world up.</summary>
		public static Quaternion LookRotation(Vector3 forward)
		{
			N.Vector3 f = N.Vector3.Normalize(forward.N);
			if (forward.magnitude < 1e-5f) return identity;
			N.Vector3 r = N.Vector3.Cross(N.Vector3.UnitY, f);
			r = r.LengthSquared() < 1e-10f ? N.Vector3.UnitX : N.Vector3.Normalize(r);
			N.Vector3 u = N.Vector3.Cross(f, r);
			var m = new N.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1);
			return new Quaternion(N.Quaternion.CreateFromRotationMatrix(m));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return new Quaternion(N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0f, 1f)));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			return new Quaternion(N.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0f, 1f)));
		}

		internal static Quaternion Inverse(Quaternion a) { return new Quaternion(N.Quaternion.Inverse(a.q)); }

		public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.q * b.q); }

		public static Vector3 operator *(Quaternion a, Vector3 v) { return new Vector3(N.Vector3.Transform(v.N, a.q)); }

		/// <summary>Read back in the order z, x, y, each in 0..360.</summary>
		internal Vector3 eulerAngles
		{
			get
			{
				N.Matrix4x4 m = N.Matrix4x4.CreateFromQuaternion(q);
				// m[i, j] is component j of the image of axis i.
				float x = MathF.Asin(Math.Clamp(-m.M32, -1f, 1f)), y, z;
				if (MathF.Abs(m.M32) < 0.99999f)
				{
					y = MathF.Atan2(m.M31, m.M33);
					z = MathF.Atan2(m.M12, m.M22);
				}
				else
				{
					y = MathF.Atan2(-m.M13, m.M11);
					z = 0;
				}
				return new Vector3(Wrap(x), Wrap(y), Wrap(z));
			}
		}

		static float Wrap(float radians)
		{
			float d = radians * Mathf.Rad2Deg % 360f;
			d = d < 0 ? d + 360f : d;
			return d >= 359.9995f ? 0 : d;
		}
	}

	/// <summary>Column-major: this[i] is row i % 4 of column i / 4.</summary>
	public struct Matrix4x4
	{
		internal N.Matrix4x4 m;

		public float this[int index]
		{
			get { return m[index % 4, index / 4]; }
			set { m[index % 4, index / 4] = value; }
		}

		public Matrix4x4 inverse
		{
			get { N.Matrix4x4.Invert(m, out N.Matrix4x4 r); return new Matrix4x4 { m = r }; }
		}

		public static Vector4 operator *(Matrix4x4 a, Vector4 v)
		{
			var r = new float[4];
			for (int i = 0; i < 4; i++)
				r[i] = a.m[i, 0] * v.x + a.m[i, 1] * v.y + a.m[i, 2] * v.z + a.m[i, 3] * v.w;
			return new Vector4(r[0], r[1], r[2], r[3]);
		}

		public Vector3 MultiplyPoint(Vector3 p)
		{
			Vector4 r = this * new Vector4(p.x, p.y, p.z, 1);
			return new Vector3(r.x / r.w, r.y / r.w, r.z / r.w);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			Vector4 r = this * (Vector4)v;
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public static class Mathf
	{
		public const float PI = MathF.PI;
		internal const float Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;

		public static float Abs(float f) { return MathF.Abs(f); }

		public static float Sign(float f) { return f >= 0 ? 1 : -1; }

		public static float Pow(float f, float p) { return MathF.Pow(f, p); }

		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with the fixed value 0, so every run draws the same sequence; Unity seeds its
		/// generator differently on each start.
		/// </summary>
		internal static System.Random source = new System.Random(0);

		/// <summary>The top is excluded.</summary>
		public static int Range(int min, int max) { return max > min ? source.Next(min, max) : min; }

		/// <summary>
		/// Max can't be returned here, since NextDouble stays below 1, unlike Unity's float Range,
		/// which includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1, 1, 1, 1); } }

		/// <summary>
		/// Compares each channel exactly, unlike Unity, whose Color == also treats colours as equal
		/// when their difference is tiny.
		/// </summary>
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }

		public static bool operator !=(Color x, Color y) { return !(x == y); }

		public override bool Equals(object other) { return other is Color c && this == c; }

		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		internal bool Contains(Vector3 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 extents { get { return size * 0.5f; } }

		internal Vector3 min { get { return center - extents; } }

		internal Vector3 max { get { return center + extents; } }

		internal bool Intersects(Bounds o)
		{
			return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
		}

		/// <summary>Distance along the ray to the box's surface, or -1 when missed or starting inside.</summary>
		internal float Entry(Ray ray)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (MathF.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return -1;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = MathF.Max(near, MathF.Min(t1, t2));
				far = MathF.Min(far, MathF.Max(t1, t2));
			}
			return near <= far && near >= 0 ? near : -1;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }

		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}
}
