// Stand-in for the Unity engine: PointerEventData (screen positions in pixels, set by whoever sends the event). Not the engine.
namespace UnityEngine.EventSystems
{
    public partial class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
    }
}
