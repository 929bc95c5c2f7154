// Stand-in for the Unity engine: Animator (type only; nothing is animated). Not the engine.
namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
    }
}
