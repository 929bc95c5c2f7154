// Stand-in for the Unity engine: RaycastHit. Not the engine.
namespace UnityEngine
{
    public partial struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }
}
