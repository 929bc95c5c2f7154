// Stand-in for the Unity engine: GameObject (components by type, active state, layer, tag, Find by path). Not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy;
        bool _activeSelf = true;

        public Transform transform { get; private set; }
        /// <summary>
        /// Any int is accepted here, while Unity keeps layers in the range 0 to 31 and logs an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, while Unity throws for a tag that is not defined in its tag
        /// manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, (Type[])null) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components != null && components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            all.Add(this);
            if (components != null)
                foreach (var type in components)
                    if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        GameObject(bool bare) { }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransform(new RectTransform());
                return transform;
            }
            // RequireComponent and DisallowMultipleComponent are not honoured here, while Unity
            // adds the required components and refuses a second disallowed one.
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) c.Awaken();
            return c;
        }

        void ReplaceTransform(RectTransform rt)
        {
            Transform old = transform;
            rt.CopyFrom(old);
            components[components.IndexOf(old)] = rt;
            rt.gameObject = this;
            transform = rt;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }

        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            Collect(transform, type, includeInactive, found);
            return found.ToArray();
        }

        static void Collect(Transform t, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.GetComponents(type));
            foreach (var child in t.children) Collect(child, type, includeInactive, found);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) Host.ActivationChanged(transform, now);
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                received |= Host.Invoke(mb, methodName, value);
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.Trim('/').Split('/');
            foreach (var go in all.ToArray())
            {
                if (go.destroyed || go.transform.parent != null || !go.activeSelf || go.name != parts[0]) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            if (parts.Length == 1)
                foreach (var go in all.ToArray())
                    if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // a primitive carries a mesh of its name and a renderer with the default material
            var go = new GameObject(type.ToString(), typeof(MeshFilter), typeof(MeshRenderer));
            // No collider is added and the mesh has no geometry here, unlike Unity, whose
            // primitives carry a matching collider and a real mesh.
            go.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            go.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard") ?? new Shader("Standard"));
            return go;
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var clone = new GameObject(true) { name = name, layer = layer, tag = tag, _activeSelf = _activeSelf };
            map[this] = clone;
            foreach (var c in components)
            {
                if (c.destroyed) continue;
                Component copy = c.CloneComponent();
                clone.Attach(copy);
                map[c] = copy;
                if (copy is Transform t) clone.transform = t;
            }
            all.Add(clone);
            foreach (var child in transform.children.ToArray())
            {
                GameObject childClone = child.gameObject.CloneTree(map);
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        // Awake/OnEnable of a new tree, parents first
        internal void AwakeTree()
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray()) c.Awaken();
            foreach (var child in transform.children.ToArray()) child.gameObject.AwakeTree();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) c.DestroyNow();
            transform.SetParent(null, false);
            all.Remove(this);
            base.DestroyNow();
        }

        internal void RemoveComponent(Component c) { components.Remove(c); }
    }
}
