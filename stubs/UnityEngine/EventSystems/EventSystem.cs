// Stand-in for the Unity engine: the UI EventSystem (input routing is done by the start console). Not the engine.
namespace UnityEngine.EventSystems
{
    public partial class EventSystem : Behaviour
    {
        public static EventSystem current => Object.FindObjectOfType<EventSystem>();
    }
}
