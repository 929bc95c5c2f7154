// Stand-in for the NavMeshComponents package: NavMeshLink (stored settings). Not the package.
namespace UnityEngine.AI
{
    public partial class NavMeshLink : MonoBehaviour
    {
        public int agentTypeID;
        public Vector3 startPoint = new Vector3(0f, 0f, -2.5f);
        public Vector3 endPoint = new Vector3(0f, 0f, 2.5f);
        public float width;
        public int costModifier = -1;
        public bool bidirectional = true;
        public int area;
    }
}
