// Stand-in for the Unity engine: IPointerClickHandler. Not the engine.
namespace UnityEngine.EventSystems
{
    public partial interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
