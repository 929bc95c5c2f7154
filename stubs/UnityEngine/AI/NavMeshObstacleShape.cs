// Stand-in for the Unity engine: NavMeshObstacleShape. Not the engine.
namespace UnityEngine.AI
{
    public enum NavMeshObstacleShape { Capsule = 0, Box = 1 }
}
