// Stand-in for the Unity engine: NavMeshData (a plain triangle mesh with an area per triangle). Not the engine.
namespace UnityEngine.AI
{
    public partial class NavMeshData : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] indices = new int[0];
        public int[] areas = new int[0];   // per triangle; missing entries are Walkable (0)
    }
}
