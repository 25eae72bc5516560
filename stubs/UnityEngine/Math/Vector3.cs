// Stand-in for UnityEngine.Vector3: a 3D vector (left-handed, Y up) with Unity's math and equality rules.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Lacks several of Unity's Vector3 members, among them Project, MoveTowards, ClampMagnitude,
	/// Reflect, SignedAngle, Min and Max, so calls to them do not compile against this stub.
	/// </summary>
	[Serializable]
	public struct Vector3 : IEquatable<Vector3>
	{
		public const float kEpsilon = 1E-05f;
		public const float kEpsilonNormalSqrt = 1E-15f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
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
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { return Normalize(this); } }

		public void Set(float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }
		public void Normalize() { this = Normalize(this); }

		/// <summary>
		/// Private here, unlike Unity's public static Vector3.Normalize; code outside this struct
		/// must use normalized or the instance Normalize().
		/// </summary>
		static Vector3 Normalize(Vector3 value)
		{
			float m = value.magnitude;
			return m > kEpsilon ? value / m : zero;
		}

		public static float Dot(Vector3 lhs, Vector3 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z; }

		public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		// Turns the direction along the great circle and interpolates the length linearly.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float lenA = a.magnitude;
			float lenB = b.magnitude;
			if (lenA < kEpsilon || lenB < kEpsilon) return Lerp(a, b, t);
			float cos = Dot(a, b) / (lenA * lenB);
			if (cos > 1f - kEpsilon) return Lerp(a, b, t);
			Vector3 dirA = a / lenA;
			float length = lenA + (lenB - lenA) * t;
			Vector3 axis;
			float angle;
			if (cos < -1f + kEpsilon)
			{
				// opposite directions: turn half a circle about any axis perpendicular to a
				axis = Orthogonal(dirA);
				angle = 180f * t;
			}
			else
			{
				axis = Cross(a, b).normalized;
				angle = (float)Math.Acos(cos) * Mathf.Rad2Deg * t;
			}
			return Quaternion.AngleAxis(angle, axis) * dirA * length;
		}

		// A unit vector perpendicular to the unit vector n.
		internal static Vector3 Orthogonal(Vector3 n)
		{
			if (Math.Abs(n.z) > 0.70710678f)
			{
				float k = 1f / (float)Math.Sqrt(n.y * n.y + n.z * n.z);
				return new Vector3(0f, -n.z * k, n.y * k);
			}
			float s = 1f / (float)Math.Sqrt(n.x * n.x + n.y * n.y);
			return new Vector3(-n.y * s, n.x * s, 0f);
		}

		public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
		{
			float sqrMag = Dot(planeNormal, planeNormal);
			if (sqrMag < float.Epsilon) return vector;
			return vector - planeNormal * (Dot(vector, planeNormal) / sqrMag);
		}

		public static float Angle(Vector3 from, Vector3 to)
		{
			float denominator = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denominator < kEpsilonNormalSqrt) return 0f;
			float cos = Mathf.Clamp(Dot(from, to) / denominator, -1f, 1f);
			return (float)Math.Acos(cos) * Mathf.Rad2Deg;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public static bool operator ==(Vector3 lhs, Vector3 rhs) { return (lhs - rhs).sqrMagnitude < kEpsilon * kEpsilon; }
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

		public override bool Equals(object other) { return other is Vector3 && Equals((Vector3)other); }
		public bool Equals(Vector3 other) { return x == other.x && y == other.y && z == other.z; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		public override string ToString()
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(" + x.ToString("F1", c) + ", " + y.ToString("F1", c) + ", " + z.ToString("F1", c) + ")";
		}
	}
}
