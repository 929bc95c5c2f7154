// Stand-in for the Unity engine: NavMeshLinkInstance (a link placed in world space). Not the engine.
namespace UnityEngine.AI
{
    public partial struct NavMeshLinkInstance
    {
        internal NavMesh.Link link;

        public void Remove() { NavMesh.RemoveLink(this); }
    }
}
