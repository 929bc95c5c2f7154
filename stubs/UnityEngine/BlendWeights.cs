// Stand-in for the Unity engine: BlendWeights. Not the engine.
namespace UnityEngine
{
    public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
}
