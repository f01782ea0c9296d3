// Stand-in for the handheld engine's core maths types (no registry serves the engine):
// only the members that the game calls, doing their real arithmetic.
using System;

namespace Sce.PlayStation.Core
{
	public struct Vector2
	{
		public float X, Y;

		public Vector2(float x, float y) { X = x; Y = y; }

		/// <summary>The unit vector at the given angle in radians.</summary>
		public static Vector2 Rotation(float angle) { return new Vector2(MathF.Cos(angle), MathF.Sin(angle)); }

		/// <summary>This vector turned by a unit rotation vector (a complex product).</summary>
		public Vector2 Rotate(Vector2 rotation) { return new Vector2(rotation.X * X - rotation.Y * Y, rotation.Y * X + rotation.X * Y); }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
		public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
		public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.X * f, a.Y * f); }
		public static Vector2 operator /(Vector2 a, float f) { return new Vector2(a.X / f, a.Y / f); }
	}

	public struct Vector2i
	{
		public int X, Y;

		public Vector2i(int x, int y) { X = x; Y = y; }
	}

	public struct Vector4
	{
		public float X, Y, Z, W;

		public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

		public static bool operator ==(Vector4 a, Vector4 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W; }
		public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector4 && this == (Vector4)o; }
		public override int GetHashCode() { return HashCode.Combine(X, Y, Z, W); }
	}

	public static class FMath
	{
		public const float PI = MathF.PI;

		public static float Clamp(float x, float min, float max) { return MathF.Min(MathF.Max(x, min), max); }
		public static float Cos(float x) { return MathF.Cos(x); }
		public static float Sin(float x) { return MathF.Sin(x); }
	}
}

namespace Sce.PlayStation.Core.Imaging
{
	// Imported by the game but none of it is used: the namespace only has to exist.
	internal static class Placeholder { }
}
