// Stand-in for the Unity engine: Time, simulated with a fixed step a frame. Not the engine.
namespace UnityEngine
{
    public static partial class Time
    {
        public static float frameStep = 1f / 30f;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = frameStep;
            deltaTime = frameStep * timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = unscaledTime = deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
