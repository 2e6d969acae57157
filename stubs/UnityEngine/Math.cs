// Stand-in for the Unity engine's maths types: vectors, rotations, colours, rectangles, Mathf and Random.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2 (0f, 0f); } }

		public static float Distance (Vector2 a, Vector2 b)
		{
			return Vector3.Distance (a, b);
		}

		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static bool operator == (Vector2 a, Vector2 b) { return (Vector3)a == (Vector3)b; }
		public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0f); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public override bool Equals (object other) { return other is Vector2 && this == (Vector2)other; }
		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode (); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3 (1f, 1f, 1f); } }
		public static Vector3 forward { get { return new Vector3 (0f, 0f, 1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt (sqrMagnitude); } }

		public void Set (float newX, float newY, float newZ)
		{
			x = newX;
			y = newY;
			z = newZ;
		}

		public void Scale (Vector3 scale)
		{
			this = Scale (this, scale);
		}

		public void Normalize ()
		{
			this = Normalize (this);
		}

		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Normalize (Vector3 v) { float m = v.magnitude; return m > 1e-5f ? v / m : zero; }
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01 (t);
			return a + (b - a) * t;
		}

		/// <summary>The angle in degrees between the two, 0 to 180.</summary>
		public static float Angle (Vector3 from, Vector3 to)
		{
			// A zero vector normalizes to zero, so the dot is 0 and the angle 90 in this stub,
			// where Unity gives 0.
			float d = Dot (Normalize (from), Normalize (to));
			return (float)(Math.Acos (Math.Clamp (d, -1f, 1f)) * 180.0 / Math.PI);
		}

		public static Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			return new Vector3 (Mathf.SmoothDamp (current.x, target.x, ref currentVelocity.x, smoothTime),
				Mathf.SmoothDamp (current.y, target.y, ref currentVelocity.y, smoothTime),
				Mathf.SmoothDamp (current.z, target.z, ref currentVelocity.z, smoothTime));
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		/// <summary>Equal within a small tolerance, as in Unity.</summary>
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals (object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode () ^ z.GetHashCode (); }
		/// <summary>
		/// Prints the full float values, where Unity rounds each to one decimal place, so text
		/// compared against Unity's output will differ.
		/// </summary>
		public override string ToString () { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public static implicit operator Vector4 (Vector3 v) { return new Vector4 { x = v.x, y = v.y, z = v.z }; }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0f, 0f, 0f, 1f); } }

		/// <summary>Unity's order: about z, then x, then y.</summary>
		public static Quaternion Euler (Vector3 euler)
		{
			return Axis (euler.y, 0, 1, 0) * Axis (euler.x, 1, 0, 0) * Axis (euler.z, 0, 0, 1);
		}

		static Quaternion Axis (float degrees, float ax, float ay, float az)
		{
			double half = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin (half);
			return new Quaternion (ax * s, ay * s, az * s, (float)Math.Cos (half));
		}

		public static Quaternion Inverse (Quaternion q)
		{
			return new Quaternion (-q.x, -q.y, -q.z, q.w);
		}

		/// <summary>Euler angles in degrees, each 0 to 360, in Unity's order.</summary>
		public Vector3 eulerAngles {
			get {
				float m12 = 2f * (y * z - w * x);
				double ex, ey, ez;
				if (Math.Abs (m12) < 0.9999f) {
					ex = Math.Asin (-m12);
					ey = Math.Atan2 (2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
					ez = Math.Atan2 (2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
				} else {
					ex = Math.PI * 0.5 * -Math.Sign (m12);
					ey = Math.Atan2 (-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
					ez = 0;
				}
				return new Vector3 (Degrees (ex), Degrees (ey), Degrees (ez));
			}
		}

		static float Degrees (double radians)
		{
			return Mathf.Repeat ((float)(radians * 180.0 / Math.PI), 360f) % 360f;
		}

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross (u, v);
			return v + q.w * t + Vector3.Cross (u, t);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color (float r, float g, float b) : this (r, g, b, 1f)
		{
		}

		public static Color white { get { return new Color (1f, 1f, 1f); } }
		public static Color black { get { return new Color (0f, 0f, 0f); } }
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public void Set (float x, float y, float width, float height)
		{
			this = new Rect (x, y, width, height);
		}

		public static Rect MinMaxRect (float xmin, float ymin, float xmax, float ymax)
		{
			return new Rect (xmin, ymin, xmax - xmin, ymax - ymin);
		}

		public bool Contains (Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public static class Mathf
	{
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Pow (float f, float p) { return (float)Math.Pow (f, p); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Log10 (float f) { return (float)Math.Log10 (f); }
		public static float Round (float f) { return (float)Math.Round (f, MidpointRounding.ToEven); }
		public static int RoundToInt (float f) { return (int)Math.Round (f, MidpointRounding.ToEven); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
		public static int Min (int a, int b) { return Math.Min (a, b); }
		public static int Max (int a, int b) { return Math.Max (a, b); }
		public static float Clamp01 (float value) { return Math.Clamp (value, 0f, 1f); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }

		public static float Repeat (float t, float length)
		{
			return Math.Clamp (t - (float)Math.Floor (t / length) * length, 0f, length);
		}

		public static float PingPong (float t, float length)
		{
			t = Repeat (t, length * 2f);
			return length - Math.Abs (t - length);
		}

		/// <summary>Lerp the short way round, for angles in degrees.</summary>
		public static float LerpAngle (float a, float b, float t)
		{
			float delta = Repeat (b - a, 360f);
			if (delta > 180f)
				delta -= 360f;
			return a + delta * Clamp01 (t);
		}

		public static float SmoothStep (float from, float to, float t)
		{
			t = Clamp01 (t);
			t = t * t * (3f - 2f * t);
			return from + (to - from) * t;
		}

		/// <summary>A critically damped spring towards target, reaching it in about smoothTime.</summary>
		public static float SmoothDamp (float current, float target, ref float currentVelocity, float smoothTime)
		{
			// Unlike Unity, there is no maximum speed and no check that keeps the result from
			// passing the target, so a large deltaTime against a small smoothTime can overshoot.
			float omega = 2f / Math.Max (0.0001f, smoothTime);
			float decay = (float)Math.Exp (-omega * Time.deltaTime);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * Time.deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * decay;
			return target + (change + temp) * decay;
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random ();

		/// <summary>min inclusive, max exclusive.</summary>
		public static int Range (int min, int max)
		{
			// System.Random.Next throws when min is greater than max, where Unity does not; equal
			// bounds give min in both.
			return random.Next (min, max);
		}

		public static float Range (float min, float max)
		{
			// NextDouble never reaches 1, so max is never returned here, while Unity's float Range
			// can return max.
			return min + (float)random.NextDouble () * (max - min);
		}
	}
}
