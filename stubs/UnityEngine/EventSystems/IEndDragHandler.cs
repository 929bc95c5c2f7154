// Stand-in for the Unity engine: IEndDragHandler. Not the engine.
namespace UnityEngine.EventSystems
{
    public partial interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
