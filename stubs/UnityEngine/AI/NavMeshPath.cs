// Stand-in for the Unity engine: NavMeshPath. Not the engine.
namespace UnityEngine.AI
{
    public partial class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        public void ClearCorners() { corners = new Vector3[0]; }
    }
}
