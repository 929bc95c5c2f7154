// Stand-in for the Unity engine: Mesh (bounds only; nothing is drawn). Not the engine.
namespace UnityEngine
{
    public partial class Mesh : Object
    {
        public Bounds bounds { get; set; }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) { }
    }
}
