// Stand-in for the Unity engine's math (Vector2, Vector3, Quaternion, Mathf, Random), with only what
// the game's scripts and the example call. Rotations are handed on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 left => new Vector2(-1, 0);
		public static Vector2 right => new Vector2(1, 0);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => (Vector3)a + ((Vector3)b - a) * Mathf.Clamp01(t);
		public static float Distance(Vector2 a, Vector2 b) => ((Vector3)a - b).magnitude;
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
		internal N.Vector3 V => new N.Vector3(x, y, z);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => V.Length();
		public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : default;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.V + b.V);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.V - b.V);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.V * f);
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		Quaternion(N.Quaternion q) : this(q.X, q.Y, q.Z, q.W) { }
		N.Quaternion Q => N.Quaternion.Normalize(new N.Quaternion(x, y, z, w));
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion AngleAxis(float degrees, Vector3 axis) =>
			new Quaternion(N.Quaternion.CreateFromAxisAngle(axis.normalized.V, degrees * Mathf.Deg2Rad));
		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, new Vector3(0, 1, 0)) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.Q, b.Q, Mathf.Clamp01(t)));
		public static Quaternion Inverse(Quaternion q) => new Quaternion(N.Quaternion.Inverse(q.Q));
		public static float Angle(Quaternion a, Quaternion b) => 2 * MathF.Acos(Math.Min(Math.Abs(N.Quaternion.Dot(a.Q, b.Q)), 1)) * Mathf.Rad2Deg;

		/// The turn that takes one direction onto another; opposite directions in the plane turn about z.
		public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
			N.Vector3 f = from.normalized.V, t = to.normalized.V;
			float d = N.Vector3.Dot(f, t);
			if (d > -0.999999f) return new Quaternion(new N.Quaternion(N.Vector3.Cross(f, t), 1 + d));
			var axis = N.Vector3.Cross(f, N.Vector3.UnitX);
			return AngleAxis(180, new Vector3(axis.LengthSquared() > 1e-6f ? axis : N.Vector3.Cross(f, N.Vector3.UnitY)));
		}

		/// Degrees in 0 to 360, in the engine's order: z first, then x, then y.
		public Vector3 eulerAngles {
			get {
				var q = Q;
				float ex = MathF.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1));
				float ey = MathF.Atan2(2 * (q.W * q.Y + q.X * q.Z), 1 - 2 * (q.X * q.X + q.Y * q.Y));
				float ez = MathF.Atan2(2 * (q.W * q.Z + q.X * q.Y), 1 - 2 * (q.X * q.X + q.Z * q.Z));
				static float Deg(float r) => (r * Mathf.Rad2Deg + 360) % 360;
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.Q * b.Q);
		public static Vector3 operator *(Quaternion q, Vector3 v) => new Vector3(N.Vector3.Transform(v.V, q.Q));
		/// The engine's approximate equality: the two are within a hair of the same rotation.
		public static bool operator ==(Quaternion a, Quaternion b) => N.Quaternion.Dot(a.Q, b.Q) > 1 - 1e-6f;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
		public override bool Equals(object o) => o is Quaternion q && this == q;
		public override int GetHashCode() => Q.GetHashCode();
	}

	public static class Mathf {
		public const float Rad2Deg = 180 / MathF.PI, Deg2Rad = MathF.PI / 180;
		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
		public static float Clamp01(float v) => Math.Clamp(v, 0, 1);
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		/// <summary>
		/// Never returns max, where Unity's float Range includes it.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}
}
