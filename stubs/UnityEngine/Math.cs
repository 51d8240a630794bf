// Stand-in for Unity's math value types: Vector2, Vector3, Quaternion, Matrix4x4, Mathf, Color, Rect, AnimationCurve.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	/// <summary>
	/// Implements Unity's vector, quaternion and matrix value types over System.Numerics. Rotations
	/// and matrices are converted to it for the maths and back. Matrix4x4 keeps Unity's
	/// column-vector order by storing the transpose, so its product multiplies the stored matrices
	/// in reverse order.
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { return Normalize(this); } }

		// Vectors shorter than 1e-5 normalize to zero instead of NaN.
		public static Vector3 Normalize(Vector3 v)
		{
			float m = v.magnitude;
			return m > 1e-5f ? v / m : zero;
		}

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		// t is clamped to 0..1.
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector3 v && v.x == x && v.y == y && v.z == z; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return "(" + x.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + ", " + y.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + ", " + z.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + ")"; }

		internal N.Vector3 ToNumerics() { return new N.Vector3(x, y, z); }
		internal static Vector3 FromNumerics(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
	}

	// Left-handed, angles in degrees. The rotation maths is handedness-free, so System.Numerics does it.
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Rotates by z about forward, then x about right, then y about up (all world axes).
		public static Quaternion Euler(float x, float y, float z)
		{
			return FromNumerics(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			return FromNumerics(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.ToNumerics()), angle * Mathf.Deg2Rad));
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized;
			Vector3 b = toDirection.normalized;
			float dot = Vector3.Dot(a, b);
			if (dot < -0.999999f)
			{
				// Opposite directions: half a turn about any axis perpendicular to a.
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return FromNumerics(N.Quaternion.Normalize(new N.Quaternion(c.x, c.y, c.z, 1f + dot)));
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		// A zero forward gives identity.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			if (forward.sqrMagnitude == 0f) return identity;
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross(upwards, f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			// System.Numerics uses row vectors, so the basis vectors are the rows.
			N.Matrix4x4 m = new N.Matrix4x4(
				r.x, r.y, r.z, 0f,
				u.x, u.y, u.z, 0f,
				f.x, f.y, f.z, 0f,
				0f, 0f, 0f, 1f);
			return FromNumerics(N.Quaternion.Normalize(N.Quaternion.CreateFromRotationMatrix(m)));
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			return FromNumerics(N.Quaternion.Inverse(rotation.ToNumerics()));
		}

		// Degrees in 0..360, in the Z, X, Y order Euler() uses.
		public Vector3 eulerAngles
		{
			get
			{
				float r02 = 2f * (x * z + w * y);
				float r12 = 2f * (y * z - w * x);
				float r22 = 1f - 2f * (x * x + y * y);
				float r10 = 2f * (x * y + w * z);
				float r11 = 1f - 2f * (x * x + z * z);
				float r00 = 1f - 2f * (y * y + z * z);
				float r20 = 2f * (x * z - w * y);
				float ex = MathF.Atan2(-r12, MathF.Sqrt(r10 * r10 + r11 * r11));
				float ey, ez;
				if (MathF.Abs(r12) < 0.99999f)
				{
					ey = MathF.Atan2(r02, r22);
					ez = MathF.Atan2(r10, r11);
				}
				else
				{
					ey = MathF.Atan2(-r20, r00);
					ez = 0f;
				}
				return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
			}
		}

		private static float Wrap(float degrees)
		{
			float d = Mathf.Repeat(degrees, 360f);
			return d >= 360f ? 0f : d;
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return FromNumerics(lhs.ToNumerics() * rhs.ToNumerics());
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			return Vector3.FromNumerics(N.Vector3.Transform(point.ToNumerics(), rotation.ToNumerics()));
		}

		internal N.Quaternion ToNumerics() { return new N.Quaternion(x, y, z, w); }
		internal static Quaternion FromNumerics(N.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }
	}

	// Column-vector convention like Unity (A * B applies B first); stored as a System.Numerics
	// row-vector matrix, which is the transpose.
	public struct Matrix4x4
	{
		private N.Matrix4x4 m;

		private Matrix4x4(N.Matrix4x4 m)
		{
			this.m = m;
		}

		public static Matrix4x4 identity { get { return new Matrix4x4(N.Matrix4x4.Identity); } }

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			return new Matrix4x4(N.Matrix4x4.CreateScale(s.ToNumerics())
				* N.Matrix4x4.CreateFromQuaternion(q.ToNumerics())
				* N.Matrix4x4.CreateTranslation(pos.ToNumerics()));
		}

		public Matrix4x4 inverse
		{
			get
			{
				N.Matrix4x4 inv;
				N.Matrix4x4.Invert(m, out inv);
				return new Matrix4x4(inv);
			}
		}

		public Vector3 MultiplyPoint(Vector3 point)
		{
			N.Vector4 v = N.Vector4.Transform(new N.Vector4(point.x, point.y, point.z, 1f), m);
			return new Vector3(v.X / v.W, v.Y / v.W, v.Z / v.W);
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			return new Matrix4x4(rhs.m * lhs.m);
		}
	}

	public static class Mathf
	{
		public const float PI = MathF.PI;
		public const float Deg2Rad = MathF.PI / 180f;
		public const float Rad2Deg = 180f / MathF.PI;

		public static float Abs(float f) { return MathF.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Sin(float f) { return MathF.Sin(f); }
		public static float Cos(float f) { return MathF.Cos(f); }
		public static float Tan(float f) { return MathF.Tan(f); }
		public static float Atan2(float y, float x) { return MathF.Atan2(y, x); }
		public static float Sqrt(float f) { return MathF.Sqrt(f); }
		public static float Pow(float f, float p) { return MathF.Pow(f, p); }
		public static float Floor(float f) { return MathF.Floor(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }

		// 1 for zero and positive values.
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		// t is clamped to 0..1.
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		// Wraps t into 0..length.
		public static float Repeat(float t, float length)
		{
			return Clamp(t - MathF.Floor(t / length) * length, 0f, length);
		}

		public static bool Approximately(float a, float b)
		{
			return MathF.Abs(b - a) < MathF.Max(1e-6f * MathF.Max(MathF.Abs(a), MathF.Abs(b)), float.Epsilon * 8f);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	/// <summary>
	/// Holds just two keys and can only be made through EaseInOut, unlike Unity's curve, which
	/// takes any number of keys and tangents.
	/// </summary>
	public class AnimationCurve
	{
		private float timeStart;
		private float valueStart;
		private float timeEnd;
		private float valueEnd;

		private AnimationCurve(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			this.timeStart = timeStart;
			this.valueStart = valueStart;
			this.timeEnd = timeEnd;
			this.valueEnd = valueEnd;
		}

		// Flat tangents at both ends: a smoothstep between the two keys.
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(timeStart, valueStart, timeEnd, valueEnd);
		}

		// Holds the end values outside timeStart..timeEnd.
		public float Evaluate(float time)
		{
			if (time <= timeStart) return valueStart;
			if (time >= timeEnd) return valueEnd;
			float s = (time - timeStart) / (timeEnd - timeStart);
			return valueStart + (valueEnd - valueStart) * s * s * (3f - 2f * s);
		}
	}
}
