// Stand-in for the Unity engine: NavMeshLinkData. Not the engine.
namespace UnityEngine.AI
{
    public partial struct NavMeshLinkData
    {
        public Vector3 startPosition;
        public Vector3 endPosition;
        public float costModifier;
        public bool bidirectional;
        public float width;
        public int area;
        public int agentTypeID;
    }
}
