// Stand-in for the Unity engine: CombineInstance. Not the engine.
namespace UnityEngine
{
    public partial struct CombineInstance
    {
        public Mesh mesh { get; set; }
    }
}
