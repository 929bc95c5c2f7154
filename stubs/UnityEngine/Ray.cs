// Stand-in for the Unity engine: Ray. Not the engine.
namespace UnityEngine
{
    public partial struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }
}
