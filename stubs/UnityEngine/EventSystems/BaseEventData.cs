// Stand-in for the Unity engine: BaseEventData. Not the engine.
namespace UnityEngine.EventSystems
{
    public partial class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }
}
