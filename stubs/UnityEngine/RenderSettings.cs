// Stand-in for the Unity engine: RenderSettings (stored fog settings; nothing is rendered). Not the engine.
namespace UnityEngine
{
    public static partial class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }
}
