// Stand-in for the Unity engine: UI LayoutElement (sizes stored; -1 means unset, as in the engine). Not the engine.
namespace UnityEngine.UI
{
    public partial class LayoutElement : Behaviour
    {
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }
}
