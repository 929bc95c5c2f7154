// Stand-in for the Unity engine: Font (a named placeholder; no glyphs). Not the engine.
namespace UnityEngine
{
    public partial class Font : Object
    {
        public Font(string name) { this.name = name; }
    }
}
