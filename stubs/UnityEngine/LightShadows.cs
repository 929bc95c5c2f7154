// Stand-in for the Unity engine: LightShadows. Not the engine.
namespace UnityEngine
{
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
}
