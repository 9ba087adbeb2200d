// Stand-in for UnityEngine's Random (backed by System.Random).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		/// <summary>A float in [0, 1].</summary>
		public static float value { get { return (float)s_Rng.NextDouble(); } }

		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>An int in [min, max); min when they are equal.</summary>
		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			if (min < max)
				return s_Rng.Next(min, max);
			return s_Rng.Next(max + 1, min + 1);
		}
	}
}
