// Stand-in for the Unity engine: QualitySettings (stored values; nothing is rendered). Not the engine.
namespace UnityEngine
{
    public static partial class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
        public static int vSyncCount { get; set; } = 1;
        public static BlendWeights blendWeights { get; set; } = BlendWeights.FourBones;
    }
}
