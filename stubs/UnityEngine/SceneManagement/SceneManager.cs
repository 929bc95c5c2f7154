// Stand-in for the Unity engine: SceneManager (the start's scene plus scene files loaded and unloaded a frame later). Not the engine.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine.SceneManagement
{
    public static partial class SceneManager
    {
        internal sealed class Entry
        {
            public string name;
            public bool loaded;
            public List<GameObject> roots;   // null for the start's scene: every root no loaded scene holds
        }

        // scene name -> scene file (a JSON array of root objects in the prefab format), given by the bundles that hold them
        internal static readonly Dictionary<string, string> files = new Dictionary<string, string>();
        internal static readonly List<Entry> scenes = new List<Entry>();
        static readonly List<KeyValuePair<AsyncOperation, System.Action>> _pending = new List<KeyValuePair<AsyncOperation, System.Action>>();
        static Entry _active;

        public static int sceneCount { get { Boot(); return scenes.Count; } }

        static void Boot()
        {
            if (scenes.Count > 0) return;
            _active = new Entry { name = "Main", loaded = true };
            scenes.Add(_active);
        }

        internal static IEnumerable<GameObject> Roots(Entry e)
        {
            if (e.roots != null) return e.roots;
            var held = new HashSet<GameObject>(scenes.Where(s => s.roots != null).SelectMany(s => s.roots));
            return GameObject.all.Where(g => g.transform.parent == null && !held.Contains(g));
        }

        public static Scene GetSceneAt(int index) { Boot(); return new Scene(scenes[index]); }
        public static Scene GetActiveScene() { Boot(); return new Scene(_active); }
        public static Scene GetSceneByName(string name) { Boot(); return new Scene(scenes.FirstOrDefault(s => s.name == name)); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            _active = scene.entry;
            return true;
        }

        /// <summary>
        /// Here the load always completes at the first frame-loop update after the call, however
        /// large the scene; in Unity it takes as many frames as loading needs.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Boot();
            if (!files.TryGetValue(sceneName, out string json))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var e = new Entry { name = sceneName, roots = new List<GameObject>() };
            scenes.Add(e);
            return Later(() =>
            {
                if (mode == LoadSceneMode.Single)
                    foreach (var s in scenes.ToArray()) if (s != e) Unload(s);
                e.roots.AddRange(Roots(json));
                e.loaded = true;
                if (mode == LoadSceneMode.Single) _active = e;
            });
        }

        // each root is read as a prefab and instantiated, so it is awake and in the scene
        static IEnumerable<GameObject> Roots(string json)
        {
            using (var doc = JsonDocument.Parse(json))
            {
                foreach (var root in doc.RootElement.EnumerateArray())
                {
                    var prefab = (GameObject)AssetFormats.Read("root.prefab", Encoding.UTF8.GetBytes(root.GetRawText())).First();
                    var go = Object.Instantiate(prefab);
                    go.name = prefab.name;
                    Object.DestroyImmediate(prefab);
                    yield return go;
                }
            }
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded || scenes.Count < 2) return null;
            scene.entry.loaded = false;
            return Later(() => Unload(scene.entry));
        }

        static void Unload(Entry e)
        {
            foreach (var go in Roots(e).ToArray())
                if (!go.dontDestroy) go.DestroyNow();
            scenes.Remove(e);
            if (_active == e) _active = scenes.FirstOrDefault();
        }

        static AsyncOperation Later(System.Action work)
        {
            var op = new AsyncOperation();
            _pending.Add(new KeyValuePair<AsyncOperation, System.Action>(op, work));
            return op;
        }

        // called by the frame loop: the operations started before this frame finish now
        internal static void Update()
        {
            var due = _pending.ToArray();
            _pending.Clear();
            foreach (var p in due)
            {
                p.Value();
                p.Key.Finish();
            }
        }

        internal static void Clear()
        {
            scenes.Clear();
            _pending.Clear();
            _active = null;
        }
    }
}
