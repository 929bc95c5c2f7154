// Stand-in for the Unity engine: LightmapData (stored textures). Not the engine.
namespace UnityEngine
{
    public sealed partial class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
    }
}
