// Stand-in for the Unity engine: MeshFilter. Not the engine.
namespace UnityEngine
{
    public partial class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
