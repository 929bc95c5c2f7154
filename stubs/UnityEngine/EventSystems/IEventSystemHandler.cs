// Stand-in for the Unity engine: IEventSystemHandler, the base of the event handler interfaces. Not the engine.
namespace UnityEngine.EventSystems
{
    public partial interface IEventSystemHandler
    {
    }
}
