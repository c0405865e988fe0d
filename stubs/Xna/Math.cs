// Stands in for XNA 3.1 (Microsoft.Xna.Framework): Vector2, Point, Rectangle and MathHelper, with real arithmetic.
using System;

namespace Microsoft.Xna.Framework
{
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

		public Vector2(float value)
		{
			X = value;
			Y = value;
		}

		public static Vector2 Zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 One { get { return new Vector2(1f, 1f); } }
		public static Vector2 UnitX { get { return new Vector2(1f, 0f); } }
		public static Vector2 UnitY { get { return new Vector2(0f, 1f); } }

		public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
		public float LengthSquared() { return X * X + Y * Y; }

		public void Normalize()
		{
			float length = Length();
			X /= length;
			Y /= length;
		}

		public static Vector2 Normalize(Vector2 value)
		{
			value.Normalize();
			return value;
		}

		public static float Distance(Vector2 value1, Vector2 value2) { return (value1 - value2).Length(); }
		public static float DistanceSquared(Vector2 value1, Vector2 value2) { return (value1 - value2).LengthSquared(); }
		public static float Dot(Vector2 value1, Vector2 value2) { return value1.X * value2.X + value1.Y * value2.Y; }

		public static Vector2 Lerp(Vector2 value1, Vector2 value2, float amount)
		{
			return new Vector2(value1.X + (value2.X - value1.X) * amount, value1.Y + (value2.Y - value1.Y) * amount);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
		public static Vector2 operator -(Vector2 value) { return new Vector2(-value.X, -value.Y); }
		public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
		public static Vector2 operator *(Vector2 value, float scale) { return new Vector2(value.X * scale, value.Y * scale); }
		public static Vector2 operator *(float scale, Vector2 value) { return new Vector2(value.X * scale, value.Y * scale); }
		public static Vector2 operator /(Vector2 a, Vector2 b) { return new Vector2(a.X / b.X, a.Y / b.Y); }
		public static Vector2 operator /(Vector2 value, float divider) { return new Vector2(value.X / divider, value.Y / divider); }
		public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

		public bool Equals(Vector2 other) { return this == other; }
		public override bool Equals(object obj) { return obj is Vector2 && this == (Vector2)obj; }
		public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397); }
		public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
	}

	[Serializable]
	public struct Point : IEquatable<Point>
	{
		public int X;
		public int Y;

		public Point(int x, int y)
		{
			X = x;
			Y = y;
		}

		public static Point Zero { get { return new Point(0, 0); } }

		public static bool operator ==(Point a, Point b) { return a.X == b.X && a.Y == b.Y; }
		public static bool operator !=(Point a, Point b) { return !(a == b); }
		public bool Equals(Point other) { return this == other; }
		public override bool Equals(object obj) { return obj is Point && this == (Point)obj; }
		public override int GetHashCode() { return X ^ (Y * 397); }
		public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
	}

	// X, Y, Width and Height are the only public read-write members: XmlSerializer stores them (options.xml).
	[Serializable]
	public struct Rectangle : IEquatable<Rectangle>
	{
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

		public static Rectangle Empty { get { return new Rectangle(); } }
		public int Left { get { return X; } }
		public int Right { get { return X + Width; } }
		public int Top { get { return Y; } }
		public int Bottom { get { return Y + Height; } }
		public Point Location { get { return new Point(X, Y); } }
		public Point Center { get { return new Point(X + Width / 2, Y + Height / 2); } }

		public bool Contains(int x, int y) { return x >= X && x < X + Width && y >= Y && y < Y + Height; }
		public bool Contains(Point value) { return Contains(value.X, value.Y); }

		public bool Contains(Rectangle value)
		{
			return value.X >= X && value.Y >= Y && value.X + value.Width <= X + Width && value.Y + value.Height <= Y + Height;
		}

		public bool Intersects(Rectangle value)
		{
			return value.X < X + Width && X < value.X + value.Width && value.Y < Y + Height && Y < value.Y + value.Height;
		}

		public static bool operator ==(Rectangle a, Rectangle b) { return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height; }
		public static bool operator !=(Rectangle a, Rectangle b) { return !(a == b); }
		public bool Equals(Rectangle other) { return this == other; }
		public override bool Equals(object obj) { return obj is Rectangle && this == (Rectangle)obj; }
		public override int GetHashCode() { return X ^ (Y * 31) ^ (Width * 997) ^ (Height * 7919); }
		public override string ToString() { return "{X:" + X + " Y:" + Y + " Width:" + Width + " Height:" + Height + "}"; }
	}

	public static class MathHelper
	{
		public const float Pi = (float)Math.PI;
		public const float TwoPi = (float)(Math.PI * 2.0);
		public const float PiOver2 = (float)(Math.PI / 2.0);
		public const float PiOver4 = (float)(Math.PI / 4.0);

		public static float Clamp(float value, float min, float max)
		{
			value = value > max ? max : value;
			return value < min ? min : value;
		}

		public static float Min(float value1, float value2) { return Math.Min(value1, value2); }
		public static float Max(float value1, float value2) { return Math.Max(value1, value2); }
		public static float Lerp(float value1, float value2, float amount) { return value1 + (value2 - value1) * amount; }
		public static float ToRadians(float degrees) { return degrees * (Pi / 180f); }
		public static float ToDegrees(float radians) { return radians * (180f / Pi); }
	}
}
