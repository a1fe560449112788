// Stand-in for UnityEngine.Random: one global generator backed by System.Random, reseeded with InitState.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Generator = new System.Random();

        // Restarts the sequence: the same seed gives the same numbers.
        public static void InitState(int seed)
        {
            s_Generator = new System.Random(seed);
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return s_Generator.Next(0, 16777217) / 16777216f; }
        }

        // A float in [minInclusive, maxInclusive].
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // An int in [minInclusive, maxExclusive); min when both are equal; in (max, min] when max is below min, as in Unity.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return (int)s_Generator.NextInt64(minInclusive, maxExclusive);
            }
            if (minInclusive > maxExclusive)
            {
                return (int)(minInclusive - s_Generator.NextInt64(0, (long)minInclusive - maxExclusive));
            }
            return minInclusive;
        }
    }
}
