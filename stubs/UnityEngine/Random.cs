// Stand-in for the Unity engine: Random over a System.Random that `seed` re-creates.
using System;

namespace UnityEngine
{
	public static class Random
	{
		// A fixed start, so that runs repeat exactly (Unity seeds from the clock).
		internal const int StartSeed = 12345;
		static int s_Seed = StartSeed;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Rng = new System.Random(value); }
		}

		public static float value { get { return (float)s_Rng.NextDouble(); } }

		// Float range: both ends inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// Int range: max exclusive; an empty or reversed range as Unity (min when equal).
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return s_Rng.Next(min, max);
			return max + 1 + s_Rng.Next(min - max);
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				// Uniform direction: uniform z in [-1,1] and uniform angle around z.
				float z = Range(-1f, 1f);
				float a = Range(0f, 2f * Mathf.PI);
				float r = (float)Math.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
			}
		}
	}
}
