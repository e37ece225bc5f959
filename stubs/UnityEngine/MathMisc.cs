// Stand-in for the Unity engine (UnityEngine): the Mathf helpers and the Random generator.
using System;

namespace UnityEngine
{
	/// <summary>Float maths in single precision; angles of the trigonometric functions are in radians.</summary>
	public static class Mathf
	{
		#region Constants

		public const float PI = (float)Math.PI;
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);

		#endregion

		#region Basic functions

		public static float Abs(float f) { return Math.Abs(f); }

		/// <summary>1 for positive values and for zero, -1 for negative values.</summary>
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }

		/// <summary>Halfway values go to the even neighbour (2.5 gives 2, 3.5 gives 4).</summary>
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		/// <summary>Halfway values go to the even neighbour.</summary>
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }

		#endregion

		#region Trigonometry

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

		#endregion

		#region Interpolation

		/// <summary>t is clamped to [0, 1].</summary>
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		/// <summary>Like Lerp, for angles in degrees: goes the short way round across 360.</summary>
		public static float LerpAngle(float a, float b, float t)
		{
			return a + DeltaAngle(a, b) * Clamp01(t);
		}

		/// <summary>Shortest signed difference from current to target, in degrees, within [-180, 180].</summary>
		public static float DeltaAngle(float current, float target)
		{
			float delta = target - current;
			delta -= (float)Math.Floor(delta / 360f) * 360f;
			if (delta > 180f)
				delta -= 360f;
			return delta;
		}

		internal static float Clamp01(float t)
		{
			return t < 0f ? 0f : (t > 1f ? 1f : t);
		}

		#endregion
	}

	/// <summary>The engine's shared pseudo-random generator.</summary>
	public static class Random
	{
		// 2^24 steps: every value of [0, 1], both ends included, is exact in a float.
		private const int c_steps = 1 << 24;

		private static readonly System.Random s_generator = new System.Random();

		/// <summary>A number in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return s_generator.Next(c_steps + 1) / (float)c_steps; }
		}

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>An int in [min, max): max is excluded; min when both are equal.</summary>
		public static int Range(int min, int max)
		{
			return min + s_generator.Next(max - min);
		}
	}
}
