// Stand-in for the Unity engine: AnimatorStateInfo. Not the engine.
namespace UnityEngine
{
    public partial struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool loop { get; internal set; }
    }
}
