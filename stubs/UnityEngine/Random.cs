// Stand-in for the Unity engine's math types, written for this project from Unity's documented API (no Unity source is copied).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static int s_Seed = Environment.TickCount;
        private static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed { get { return s_Seed; } set { s_Seed = value; s_Rng = new System.Random(value); } }

        // Uniform in [0, 1], both ends included.
        public static float value { get { return s_Rng.Next(0, 16777217) / 16777216f; } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        // max is exclusive; if max < min the result lies in (max, min]; min == max returns min.
        public static int Range(int min, int max)
        {
            if (min < max) return min + (int)(s_Rng.NextDouble() * ((long)max - min));
            if (min > max) return min - (int)(s_Rng.NextDouble() * ((long)min - max));
            return min;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = insideUnitSphere;
                    float sq = v.sqrMagnitude;
                    if (sq > 1e-6f) return v / Mathf.Sqrt(sq);
                }
            }
        }
    }
}
