// Stand-in for Unity's UnityEngine.Random: backed by System.Random; InitState/seed make runs repeatable.
namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = System.Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        public static void InitState(int seed) { s_Seed = seed; s_Rng = new System.Random(seed); }
        public static int seed { get { return s_Seed; } set { InitState(value); } }

        // 0..1, both inclusive
        public static float value { get { return s_Rng.Next(0x1000001) / (float)0x1000000; } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min inclusive, max exclusive; if max < min the range is (max, min]
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return s_Rng.Next(min, max);
            return max + 1 + s_Rng.Next(min - max);
        }
    }
}
