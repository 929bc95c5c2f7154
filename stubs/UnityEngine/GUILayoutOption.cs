// Stand-in for the Unity engine: GUILayoutOption (a stored layout setting). Not the engine.
namespace UnityEngine
{
    public sealed partial class GUILayoutOption
    {
        internal readonly string type;
        internal readonly object value;

        internal GUILayoutOption(string type, object value)
        {
            this.type = type;
            this.value = value;
        }
    }
}
