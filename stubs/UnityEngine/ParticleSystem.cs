// Stand-in for the Unity engine: ParticleSystem (type only; nothing is emitted). Not the engine.
namespace UnityEngine
{
    public sealed partial class ParticleSystem : Component
    {
    }
}
