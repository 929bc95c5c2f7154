// Stand-in for the Unity engine: Random. Not the engine.
namespace UnityEngine
{
    public static partial class Random
    {
        static System.Random rng = new System.Random();


        // max is exclusive; an empty range gives min.
        public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }

        // Both ends included.
        public static float Range(float min, float max) { return min + (max - min) * (float)(rng.Next(0, 16777217) / 16777216.0); }
    }
}
