// Stand-in for the Unity engine: GUIStyleState (stored background and text colour). Not the engine.
namespace UnityEngine
{
    public partial class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }
}
