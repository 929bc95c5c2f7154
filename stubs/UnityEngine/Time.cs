// Stand-in for the Unity engine: Time, simulated with a fixed step a frame. Not the engine.
namespace UnityEngine
{
    public static partial class Time
    {
        public static float frameStep = 1f / 30f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        // time is never scaled here
        public static float unscaledTime => time;
        public static float unscaledDeltaTime => deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = frameStep;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = 0;
            frameCount = 0;
        }
    }
}
