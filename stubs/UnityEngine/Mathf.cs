// Stand-in for UnityEngine.Mathf and UnityEngine.Random (engine): float maths and a seeded random source.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Log(float f, float p) { return (float)Math.Log(f, p); }
		public static float Log10(float f) { return (float)Math.Log10(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
		}
	}

	public static class Random
	{
		static readonly System.Random s_Rng = new System.Random();

		/// <summary>
		/// NextDouble never returns 1, so this stub's value lies in [0, 1), unlike Unity, whose
		/// Random.value can also return 1.
		/// </summary>
		public static float value { get { return (float)s_Rng.NextDouble(); } }

		public static Vector2 insideUnitCircle
		{
			get
			{
				double a = s_Rng.NextDouble() * 2.0 * Math.PI;
				double r = Math.Sqrt(s_Rng.NextDouble());
				return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
			}
		}
	}
}
