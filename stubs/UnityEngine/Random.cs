// Stand-in for the Unity engine: Random (xorshift128 generator; seedable, state can be saved and restored).
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			internal uint s0, s1, s2, s3;
		}

		static State current = makeState(Environment.TickCount);

		static State makeState(int seed)
		{
			State s;
			s.s0 = (uint)seed;
			s.s1 = s.s0 * 1812433253u + 1u;
			s.s2 = s.s1 * 1812433253u + 1u;
			s.s3 = s.s2 * 1812433253u + 1u;
			return s;
		}

		static uint next()
		{
			uint t = current.s0 ^ (current.s0 << 11);
			current.s0 = current.s1;
			current.s1 = current.s2;
			current.s2 = current.s3;
			current.s3 = current.s3 ^ (current.s3 >> 19) ^ t ^ (t >> 8);
			return current.s3;
		}

		public static State state { get { return current; } set { current = value; } }

		public static void InitState(int seed) { current = makeState(seed); }

		// 0..1, both ends included
		public static float value { get { return (next() & 0x7FFFFFu) / 8388607f; } }

		// max included
		public static float Range(float min, float max) { float t = value; return min * (1f - t) + max * t; }

		// max excluded; min when min == max
		public static int Range(int min, int max)
		{
			if (min < max) return (int)(min + (long)(next() % (uint)((long)max - min)));
			if (min > max) return (int)(min - (long)(next() % (uint)((long)min - max)));
			return min;
		}

		public static Vector3 insideUnitSphere
		{
			get {
				while (true) {
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}

		public static Vector2 insideUnitCircle
		{
			get {
				while (true) {
					Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
