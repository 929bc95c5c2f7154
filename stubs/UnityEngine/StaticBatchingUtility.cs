// Stand-in for the Unity engine: StaticBatchingUtility (nothing is batched). Not the engine.
namespace UnityEngine
{
    public partial class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }
}
