// Stand-in for the Unity engine: FogMode. Not the engine.
namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
}
