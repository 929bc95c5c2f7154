// Stand-in for the Unity engine: NavMeshObstacle (stored settings; nothing is carved). Not the engine.
namespace UnityEngine.AI
{
    public partial class NavMeshObstacle : Behaviour
    {
        public NavMeshObstacleShape shape { get; set; }
        public bool carving { get; set; }
        public float carvingTimeToStationary { get; set; } = 0.5f;
        public bool carveOnlyStationary { get; set; } = true;
        public Vector3 size { get; set; } = Vector3.one;
        public float radius { get; set; } = 0.5f;
    }
}
