// Stand-in for the Unity engine: LoadSceneMode. Not the engine.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
}
