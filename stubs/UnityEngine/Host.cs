// Stand-in for the Unity engine: the player loop that the start program drives a frame at a time. Not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> _toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        internal static void Register(MonoBehaviour mb) { _behaviours.Add(mb); }

        static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (_methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return _methods[key] = m;
        }

        internal static void Message(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : args.Length > 0 ? args : new object[] { null });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static bool Invoke(MonoBehaviour mb, string name, object value)
        {
            if (Method(mb.GetType(), name) == null) return false;
            Message(mb, name, value);
            return true;
        }

        internal static void ActivationChanged(Transform t, bool active)
        {
            GameObject go = t.gameObject;
            foreach (var c in go.components.ToArray())
            {
                if (!c.awoken)
                {
                    if (active) c.Awaken();
                }
                else if (c is MonoBehaviour mb && mb.enabled)
                {
                    if (!active) mb.StopAllCoroutines();
                    Message(mb, active ? "OnEnable" : "OnDisable");
                }
            }
            foreach (var child in t.children.ToArray())
                if (child.gameObject.activeSelf) ActivationChanged(child, active);
        }

        internal static void DestroyLater(Object obj, float delay) { _toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        static MonoBehaviour[] Live()
        {
            _behaviours.RemoveAll(b => b.destroyed);
            return _behaviours.ToArray();
        }

        static void Each(string message, Func<MonoBehaviour, bool> filter = null)
        {
            foreach (var mb in Live())
                if (mb.isActiveAndEnabled && mb.started && (filter == null || filter(mb))) Message(mb, message);
        }

        // one frame: Start, FixedUpdate, Update, coroutines, LateUpdate, OnPreCull, OnGUI, end of frame, destruction
        public static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            foreach (var mb in Live())
            {
                if (!mb.isActiveAndEnabled || mb.started) continue;
                mb.started = true;
                Message(mb, "Start");
            }
            // FixedUpdate is sent exactly once per frame here, whereas Unity runs it on its fixed
            // timestep, which can mean zero or several calls in one frame.
            Each("FixedUpdate");
            Each("Update");
            StepCoroutines(false);
            SceneManagement.SceneManager.Update();
            Each("LateUpdate");
            Each("OnPreCull", mb => mb.GetComponent<Camera>() != null);
            GUI.BeginFrame();
            // OnGUI is sent once per frame here, whereas Unity can call it several times per
            // frame, once for each layout, repaint or input event.
            Each("OnGUI");
            GUI.EndFrame();
            StepCoroutines(true);
            // Objects passed to Destroy go only here, after OnGUI and the end-of-frame coroutines,
            // whereas Unity removes them after the current Update loop and before rendering.
            foreach (var d in _toDestroy.Where(d => d.Value <= Time.time).ToArray())
            {
                _toDestroy.Remove(d);
                Object.DestroyImmediate(d.Key);
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var mb in Live())
                foreach (var co in mb.coroutines.ToArray())
                    if (co.Ready(endOfFrame)) co.Step();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void Focus(bool focus)
        {
            foreach (var mb in Live()) if (mb.isActiveAndEnabled) Message(mb, "OnApplicationFocus", focus);
        }

        public static void Pause(bool pause)
        {
            foreach (var mb in Live()) if (mb.isActiveAndEnabled) Message(mb, "OnApplicationPause", pause);
        }

        // quits the application: OnApplicationQuit, then every object is destroyed
        public static void Quit()
        {
            foreach (var mb in Live()) if (mb.isActiveAndEnabled) Message(mb, "OnApplicationQuit");
            Application.Quit();
            Clear();
        }

        // destroys every object and starts the clock again (a new run in the same process)
        public static void Clear()
        {
            foreach (var go in GameObject.all.ToArray())
                if (!go.destroyed && go.transform.parent == null) go.DestroyNow();
            _behaviours.Clear();
            _toDestroy.Clear();
            SceneManagement.SceneManager.Clear();
            AI.NavMesh.RemoveAllNavMeshData();
            Time.Reset();
        }
    }
}
