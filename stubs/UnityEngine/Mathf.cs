// Stands in for Unity's Mathf: float maths, with Unity's clamped Lerp and angle Lerp.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Rad2Deg = 180f / PI;

		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Abs(float f) => Math.Abs(f);
		public static float Floor(float f) => (float)Math.Floor(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int Min(int a, int b) => Math.Min(a, b);
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => Clamp(value, 0f, 1f);
		public static float Lerp(float from, float to, float t) => from + (to - from) * Clamp01(t);

		// Turns the shorter way round, from a towards b.
		public static float LerpAngle(float a, float b, float t)
		{
			float d = (b - a) - Floor((b - a) / 360f) * 360f;
			return a + (d > 180f ? d - 360f : d) * Clamp01(t);
		}
	}
}
