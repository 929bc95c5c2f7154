// Stand-in for the Unity engine: SkinnedMeshRenderer (stored mesh, bones and bounds). Not the engine.
namespace UnityEngine
{
    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Bounds localBounds { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public SkinQuality quality { get; set; }
    }
}
