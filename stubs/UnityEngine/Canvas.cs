// Stand-in for the Unity engine: Canvas (settings stored; nothing is drawn). Not the engine.
namespace UnityEngine
{
    public sealed partial class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
}
