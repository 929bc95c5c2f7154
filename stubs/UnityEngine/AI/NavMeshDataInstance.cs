// Stand-in for the Unity engine: NavMeshDataInstance. Not the engine.
namespace UnityEngine.AI
{
    public partial struct NavMeshDataInstance
    {
        internal NavMeshData data;

        public void Remove() { NavMesh.RemoveNavMeshData(this); }
    }
}
