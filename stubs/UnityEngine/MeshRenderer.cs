// Stand-in for the Unity engine: MeshRenderer. Not the engine.
namespace UnityEngine
{
    public partial class MeshRenderer : Renderer { }
}
