// Stand-in for the Unity engine: MeshCollider (tested as its stored box). Not the engine.
namespace UnityEngine
{
    public partial class MeshCollider : Collider
    {
    }
}
