// Stand-in for UnityEngine.Mathf: Unity's float math helpers, computed with System.Math.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Has only these members, while Unity's Mathf also has Sqrt, Pow, Sign, MoveTowards, Epsilon
	/// and Infinity, among others, and SmoothDamp overloads that leave out maxSpeed and deltaTime.
	/// </summary>
	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		// t wrapped into [0, length), also for negative t.
		public static float Repeat(float t, float length)
		{
			return Clamp(t - Floor(t / length) * length, 0f, length);
		}

		public static float Clamp(float value, float min, float max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static float Clamp01(float value)
		{
			if (value < 0f) return 0f;
			if (value > 1f) return 1f;
			return value;
		}

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float InverseLerp(float a, float b, float value)
		{
			return a != b ? Clamp01((value - a) / (b - a)) : 0f;
		}

		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
		}

		// Critically damped spring (Game Programming Gems 4, 1.10), as Unity does it.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float maxChange = maxSpeed * smoothTime;
			float change = Clamp(current - target, -maxChange, maxChange);
			float goal = target;
			target = current - change;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * decay;
			float result = target + (change + temp) * decay;
			if ((goal - current > 0f) == (result > goal))
			{
				result = goal;
				currentVelocity = (result - goal) / deltaTime;
			}
			return result;
		}
	}
}
