using System;
using Engine;
using Microsoft.Xna.Framework;

namespace Common {
	/// <summary>
	/// Small maths helpers: absolute values, distances and angles, rounding, rectangle blending,
	/// and the per-axis random ranges of the particle system.
	/// </summary>
	public static class Interpolation {
		private const float TwoPi = 6.2831855f;

		/// <summary>
		/// A value per axis (X, Y, Z), each with a base and a random spread either side of it.
		/// </summary>
		public struct JitterRange {
			public struct Range {
				public float Base;
				public float Spread;

				public float BAl => Base;
			}

			public Range X;
			public Range Y;
			public Range Z;

			/// <summary>
			/// Axis 0, 1 or 2 (X, Y, Z); anything else gives Z.
			/// </summary>
			public Range Axis(int axis) {
				switch (axis) {
					case 0:
						return X;
					case 1:
						return Y;
					default:
						return Z;
				}
			}

			public Range A(int axis) => Axis(axis);
		}

		public static float Abs(float value) {
			return Math.Abs(value);
		}

		public static double A(double value) {
			return Math.Abs(value);
		}

		public static float Distance(float x1, float y1, float x2, float y2) {
			float dx = x2 - x1;
			float dy = y2 - y1;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		public static float A(float x1, float y1, float x2, float y2) => Distance(x1, y1, x2, y2);

		/// <summary>
		/// Angle in radians of the line from (x1, y1) to (x2, y2).
		/// </summary>
		public static float a(float x1, float y1, float x2, float y2) {
			return C(x2 - x1, y2 - y1);
		}

		/// <summary>
		/// Angle in radians of the direction (dx, dy).
		/// </summary>
		public static float C(float dx, float dy) {
			return (float)Math.Atan2(dy, dx);
		}

		public static int Floor(float value) {
			return (int)Math.Floor(value);
		}

		public static int Round(float value) {
			return (int)Math.Round(value, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Blends each field from a (t = 0) to b (t = 1).
		/// </summary>
		public static Dimension Lerp(ref Dimension a, ref Dimension b, float t) {
			return new Dimension(
				a.X + (b.X - a.X) * t,
				a.Y + (b.Y - a.Y) * t,
				a.W + (b.W - a.W) * t,
				a.H + (b.H - a.H) * t);
		}

		/// <summary>
		/// Fixed-point text with up to three decimals, never in exponent form.
		/// </summary>
		public static string LargeFloatToString(float value) {
			return ((double)value).ToString("0.###");
		}

		/// <summary>
		/// Brings an angle in radians into 0..2π.
		/// </summary>
		public static void WrapAngle(ref float angle) {
			angle %= TwoPi;
			if (angle < 0f)
				angle += TwoPi;
		}

		/// <summary>
		/// True when any axis has a base or a spread, i.e. the range gives something other than zero.
		/// </summary>
		public static bool IsUsed(ref JitterRange range) {
			return range.X.Base != 0f || range.X.Spread != 0f
				|| range.Y.Base != 0f || range.Y.Spread != 0f
				|| range.Z.Base != 0f || range.Z.Spread != 0f;
		}

		public static bool A(ref JitterRange range) => IsUsed(ref range);

		/// <summary>
		/// A random vector: each axis is its base plus a random amount within its spread.
		/// </summary>
		public static Vector3 Random(ref JitterRange range) {
			return new Vector3(
				range.X.Base + FloatCompare.RandomRange(-range.X.Spread, range.X.Spread, false),
				range.Y.Base + FloatCompare.RandomRange(-range.Y.Spread, range.Y.Spread, false),
				range.Z.Base + FloatCompare.RandomRange(-range.Z.Spread, range.Z.Spread, false));
		}

		public static Vector3 a(ref JitterRange range) => Random(ref range);
	}
}
