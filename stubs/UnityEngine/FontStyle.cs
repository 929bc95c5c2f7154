// Stand-in for the Unity engine: FontStyle. Not the engine.
namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
