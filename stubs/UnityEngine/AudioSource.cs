// Stand-in for the Unity engine: AudioSource (type only; nothing is played). Not the engine.
namespace UnityEngine
{
    public sealed partial class AudioSource : Behaviour
    {
    }
}
