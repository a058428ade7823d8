// Stand-in for Unity's Random (UnityEngine): a seeded generator (System.Random underneath, so the numbers differ from
// Unity's for the same seed); Range with ints excludes max, with floats includes it.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = Environment.TickCount;
        static System.Random s_Random = new System.Random(s_Seed);

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Random = new System.Random(seed);
        }

        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        /// <summary>In [0, 1], both ends included.</summary>
        public static float value { get { return s_Random.Next(0x1000001) / (float)0x1000000; } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>min included, max excluded; min when they are equal; (max, min] when max is below min.</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            long range = Math.Abs((long)max - min);
            long offset = range <= int.MaxValue ? s_Random.Next((int)range) : (long)(s_Random.NextDouble() * range);
            return (int)(min < max ? min + offset : min - offset);
        }
    }
}
