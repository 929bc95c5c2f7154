// Stand-in for the Unity engine: IDragHandler. Not the engine.
namespace UnityEngine.EventSystems
{
    public partial interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
