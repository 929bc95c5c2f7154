// Stand-in for the Unity engine: Collider (a stored world-space box that Physics rays test). Not the engine.
namespace UnityEngine
{
    public partial class Collider : Component
    {
        public Bounds bounds { get; set; }
    }
}
