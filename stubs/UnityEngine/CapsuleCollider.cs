// Stand-in for the Unity engine: CapsuleCollider (stored shape). Not the engine.
namespace UnityEngine
{
    public partial class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
    }
}
