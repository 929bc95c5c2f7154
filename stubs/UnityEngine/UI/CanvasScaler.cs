// Stand-in for the Unity engine: UI CanvasScaler (settings stored). Not the engine.
namespace UnityEngine.UI
{
    public partial class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
