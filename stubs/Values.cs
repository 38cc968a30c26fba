// A stand-in for the Unity engine's UnityEngine library, written from the game scripts' calls:
// values, maths, time, input and the screen.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 zero
		{
			get { return new Vector3(0, 0, 0); }
		}
		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
		// Exact, to the last bit.
		public static bool operator ==(Vector3 a, Vector3 b)
		{
			return a.x == b.x && a.y == b.y && a.z == b.z;
		}
		public static bool operator !=(Vector3 a, Vector3 b)
		{
			return !(a == b);
		}
		public override bool Equals(object other)
		{
			return other is Vector3 v && v == this;
		}
		public override int GetHashCode()
		{
			return (x, y, z).GetHashCode();
		}
		public override string ToString()
		{
			return $"({x:0.##}, {y:0.##}, {z:0.##})";
		}
	}

	// Euler angles, in degrees.
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity
		{
			get { return new Quaternion(); }
		}
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			// Unlike Unity, which builds a true rotation about any axis, this stub scales the axis
			// by the angle and wraps each part into 0 to 360 degrees, so it matches Unity only for
			// a unit axis along x, y or z.
			return new Quaternion { eulerAngles = Wrap(axis * angle) };
		}
		internal static Vector3 Wrap(Vector3 v)
		{
			return new Vector3((v.x % 360 + 360) % 360, (v.y % 360 + 360) % 360, (v.z % 360 + 360) % 360);
		}
	}

	public struct Matrix4x4
	{
		public Vector3 position, scale;
		public Quaternion rotation;

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			// This stub keeps the three parts as given rather than multiplying them into a 4x4
			// matrix as Unity does.
			return new Matrix4x4 { position = pos, rotation = q, scale = s };
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
		public static Color operator *(Color c, float d)
		{
			return new Color(c.r * d, c.g * d, c.b * d, c.a * d);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
	}

	public enum RuntimePlatform
	{
		OSXPlayer,
		WindowsPlayer,
		OSXDashboardPlayer,
		LinuxPlayer,
	}

	public static class Mathf
	{
		public static float Abs(float f)
		{
			return Math.Abs(f);
		}
		public static float Floor(float f)
		{
			return (float)Math.Floor(f);
		}
	}

	public static class Random
	{
		static readonly System.Random numbers = new System.Random();

		// The top is excluded.
		public static int Range(int min, int max)
		{
			return max > min ? numbers.Next(min, max) : min;
		}
		public static float Range(float min, float max)
		{
			return min + (float)numbers.NextDouble() * (max - min);
		}
	}

	// Game time, advanced by each frame.
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Input
	{
		// Screen pixels from the bottom left; the player sets it.
		public static Vector3 mousePosition;
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}
