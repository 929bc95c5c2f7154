// Stand-in for the Unity engine: LightmapSettings (the stored lightmap list; null reads as empty). Not the engine.
namespace UnityEngine
{
    public enum LightmapsMode { NonDirectional, CombinedDirectional }

    public sealed partial class LightmapSettings : Object
    {
        public static LightmapsMode lightmapsMode { get; set; }

        static LightmapData[] _lightmaps = new LightmapData[0];

        public static LightmapData[] lightmaps
        {
            get { return _lightmaps; }
            set { _lightmaps = value ?? new LightmapData[0]; }
        }
    }
}
