// Part of the plain stand-in for the Unity engine's API (Unity is not here), written from what the game's scripts call.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);

        // A float in [0, 1] with both ends included.
        public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        // min is included and max is excluded; equal bounds give min.
        public static int Range(int min, int max)
        {
            if (max > min) return (int)(min + rng.NextInt64((long)max - min));
            if (max < min) return (int)(max + 1 + rng.NextInt64((long)min - max));
            return min;
        }

        // Both ends included.
        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
