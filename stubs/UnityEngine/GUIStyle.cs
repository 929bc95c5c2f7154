// Stand-in for the Unity engine: GUIStyle (stored look settings; nothing is drawn). Not the engine.
namespace UnityEngine
{
    public partial class GUIStyle
    {
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public float fixedWidth { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }
}
