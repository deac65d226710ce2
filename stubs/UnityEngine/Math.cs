// Stand-in for the Unity engine: vectors, rotations and colours, handing the maths on to
// System.Numerics.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;

		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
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

		public static Vector3 forward => new Vector3(0f, 0f, 1f);

		public float magnitude => numerics.Length();

		internal Numerics.Vector3 numerics => new Numerics.Vector3(x, y, z);

		internal static Vector3 from(Numerics.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		public static float Dot(Vector3 a, Vector3 b) => Numerics.Vector3.Dot(a.numerics, b.numerics);

		public static Vector3 operator +(Vector3 a, Vector3 b) => from(a.numerics + b.numerics);

		public static Vector3 operator -(Vector3 a, Vector3 b) => from(a.numerics - b.numerics);

		public static Vector3 operator *(Vector3 a, float d) => from(a.numerics * d);

		public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
	}

	/// <summary>
	/// Euler angles are in degrees and apply z, then x, then y, as Unity's do.
	/// </summary>
	public struct Quaternion
	{
		public float x;

		public float y;

		public float z;

		public float w;

		private const float degrees = (float)(180 / Math.PI);

		public static Quaternion identity => new Quaternion { w = 1f };

		private Numerics.Quaternion numerics => new Numerics.Quaternion(x, y, z, w);

		private static Quaternion from(Numerics.Quaternion q) => new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W };

		public static Quaternion Euler(float x, float y, float z) => from(Numerics.Quaternion.CreateFromYawPitchRoll(y / degrees, x / degrees, z / degrees));

		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		public static Quaternion Inverse(Quaternion rotation) => from(Numerics.Quaternion.Inverse(rotation.numerics));

		public static Quaternion operator *(Quaternion a, Quaternion b) => from(a.numerics * b.numerics);

		public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.from(Numerics.Vector3.Transform(point.numerics, rotation.numerics));

		public Vector3 eulerAngles
		{
			get
			{
				float pitch = (float)Math.Asin(Math.Clamp(-2f * (y * z - w * x), -1f, 1f));
				float yaw = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
				float roll = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
				return new Vector3(positive(pitch), positive(yaw), positive(roll));
			}
		}

		private static float positive(float radians) => (radians * degrees % 360f + 360f) % 360f;
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

		/// <summary>
		/// Lerp between angles in degrees, turning the short way round.
		/// </summary>
		public static float LerpAngle(float a, float b, float t)
		{
			float delta = ((b - a) % 360f + 360f) % 360f;
			return Lerp(a, a + (delta > 180f ? delta - 360f : delta), t);
		}

		public static float Round(float f) => (float)Math.Round(f);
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

		public static Color green => new Color(0f, 1f, 0f, 1f);

		public static Color red => new Color(1f, 0f, 0f, 1f);
	}
}
