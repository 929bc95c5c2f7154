// Stand-in for the Unity engine: IBeginDragHandler. Not the engine.
namespace UnityEngine.EventSystems
{
    public partial interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
