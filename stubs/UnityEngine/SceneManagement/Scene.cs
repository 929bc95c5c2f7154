// Stand-in for the Unity engine: Scene (a handle on a scene of the SceneManager stand-in). Not the engine.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        internal SceneManager.Entry entry;

        internal Scene(SceneManager.Entry entry) { this.entry = entry; }

        public string name => entry?.name;
        public bool isLoaded => entry != null && entry.loaded;
        public bool IsValid() { return entry != null && SceneManager.scenes.Contains(entry); }

        public GameObject[] GetRootGameObjects()
        {
            // An unloaded scene gives an empty array in this stub, whereas Unity throws an
            // ArgumentException saying the scene is not loaded.
            if (!isLoaded) return new GameObject[0];
            return SceneManager.Roots(entry).Where(g => !g.destroyed && g.transform.parent == null).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.entry == b.entry; }
        public static bool operator !=(Scene a, Scene b) { return a.entry != b.entry; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return entry?.GetHashCode() ?? 0; }
    }
}
