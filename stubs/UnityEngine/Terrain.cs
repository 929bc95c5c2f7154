// Stand-in for the Unity engine: Terrain (type only). Not the engine.
namespace UnityEngine
{
    public sealed partial class Terrain : Behaviour
    {
    }
}
