// Stand-in for the Unity engine: LightmapData (stored textures). Not the engine.
namespace UnityEngine
{
    public sealed partial class LightmapData
    {
    }
}
