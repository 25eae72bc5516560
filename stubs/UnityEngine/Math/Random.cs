// Stand-in for UnityEngine.Random: Unity's xorshift128 generator, seeded from the clock at start.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;

		static Random() { Seed((uint)Environment.TickCount); }

		static void Seed(uint seed)
		{
			s0 = seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// A float in [0, 1], both ends included.
		static float Value() { return (Next() & 0x7FFFFFu) / 8388607f; }

		// [min, max] for floats.
		public static float Range(float min, float max)
		{
			// Value here is private; Unity exposes it publicly as Random.value.
			float t = Value();
			return t * min + (1f - t) * max;
		}

		// [min, max) for ints; min when they are equal.
		public static int Range(int min, int max)
		{
			if (min < max) return (int)(min + (long)(Next() % (uint)((long)max - min)));
			if (min > max) return (int)(min - (long)(Next() % (uint)((long)min - max)));
			return min;
		}
	}
}
