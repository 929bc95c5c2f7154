// Stand-in for the Unity engine: NavMeshPathStatus. Not the engine.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
}
