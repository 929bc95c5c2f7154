// Stand-in for the Unity engine: GUILayoutOption (a layout setting; ignored here). Not the engine.
namespace UnityEngine
{
    public sealed partial class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }
}
