// Stand-in for UnityEngine's Random (Unity engine, not available here): draws from a fixed-seed
// System.Random so that runs repeat exactly; InitState reseeds it.
namespace UnityEngine
{
    public static class Random
    {
        private const int DefaultSeed = 0;

        private static System.Random _random = new System.Random(DefaultSeed);

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        // A float in [0, 1], both ends included as in Unity.
        public static float value
        {
            get { return (float)(_random.Next(0, 16777217) / 16777216.0); }
        }

        // A float in [min, max], both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // An int in [min, max): max is excluded; min is returned when max <= min.
        public static int Range(int min, int max)
        {
            return max > min ? _random.Next(min, max) : min;
        }
    }
}
