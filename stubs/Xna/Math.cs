// Stands in for XNA 3.1 (Microsoft.Xna.Framework): Vector2, Rectangle and MathHelper, with real arithmetic.
using System;

namespace Microsoft.Xna.Framework
{
	/// <summary>
	/// Unlike XNA's Vector2, this stub has no Normalize, Dot, Lerp or unary minus, and no One,
	/// UnitX or UnitY.
	/// </summary>
	[Serializable]
	public struct Vector2 : IEquatable<Vector2>
	{
		public float X;
		public float Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}

		public static Vector2 Zero { get { return new Vector2(0f, 0f); } }

		public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }

		public static float Distance(Vector2 value1, Vector2 value2) { return (value1 - value2).Length(); }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
		public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
		public static Vector2 operator *(Vector2 value, float scale) { return new Vector2(value.X * scale, value.Y * scale); }
		public static Vector2 operator /(Vector2 value, float divider) { return new Vector2(value.X / divider, value.Y / divider); }
		public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

		public bool Equals(Vector2 other) { return this == other; }
		public override bool Equals(object obj) { return obj is Vector2 && this == (Vector2)obj; }
		public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397); }
	}

	// X, Y, Width and Height are the only public read-write members: XmlSerializer stores them (options.xml).
	[Serializable]
	public struct Rectangle
	{
		/// <summary>
		/// Unlike XNA's Rectangle, this stub has no Left, Right, Top, Bottom, Contains, Intersects
		/// or == operator.
		/// </summary>
		public int X;
		public int Y;
		public int Width;
		public int Height;

		public Rectangle(int x, int y, int width, int height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
	}

	public static class MathHelper
	{
		public const float Pi = (float)Math.PI;
		public const float TwoPi = (float)(Math.PI * 2.0);
		public const float PiOver2 = (float)(Math.PI / 2.0);

		public static float Clamp(float value, float min, float max)
		{
			value = value > max ? max : value;
			return value < min ? min : value;
		}

		public static float Min(float value1, float value2) { return Math.Min(value1, value2); }
		public static float Max(float value1, float value2) { return Math.Max(value1, value2); }
		public static float ToRadians(float degrees) { return degrees * (Pi / 180f); }
		public static float ToDegrees(float radians) { return radians * (180f / Pi); }
	}
}
