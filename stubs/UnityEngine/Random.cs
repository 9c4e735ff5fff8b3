// Stand-in for the Unity engine's Random (UnityEngine); not Unity's code.
using System;

namespace UnityEngine
{
	// A xorshift128 generator; seeded from the clock until InitState is called.
	public static class Random
	{
		static uint s0, s1, s2, s3;
		static bool seeded;

		// The same seed gives the same sequence.
		public static void InitState(int seed)
		{
			// Spread the seed over the four words (a splitmix-style step each).
			ulong z = (ulong)(uint)seed;
			s0 = Mix(ref z);
			s1 = Mix(ref z);
			s2 = Mix(ref z);
			s3 = Mix(ref z);
			if ((s0 | s1 | s2 | s3) == 0)
				s0 = 1;
			seeded = true;
		}

		static uint Mix(ref ulong z)
		{
			z += 0x9E3779B97F4A7C15UL;
			ulong v = z;
			v = (v ^ (v >> 30)) * 0xBF58476D1CE4E5B9UL;
			v = (v ^ (v >> 27)) * 0x94D049BB133111EBUL;
			v ^= v >> 31;
			return (uint)v;
		}

		static uint Next()
		{
			if (!seeded)
				InitState(Environment.TickCount);
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// 0..1, both ends included.
		public static float value
		{
			get { return Next() / (float)uint.MaxValue; }
		}

		// min..max, both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min up to max - 1; min when max <= min.
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			ulong span = (ulong)((long)max - min);
			return (int)(min + (long)(((ulong)Next() * span) >> 32));
		}
	}
}
