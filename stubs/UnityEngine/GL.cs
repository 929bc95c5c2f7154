// Stand-in for the Unity engine: GL (nothing is drawn). Not the engine.
namespace UnityEngine
{
    public static partial class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }
}
