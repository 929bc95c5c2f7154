// Stand-in for the Unity engine: Component, Behaviour. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public override string name { get { return gameObject != null ? gameObject.name : base.name; } set { if (gameObject != null) gameObject.name = value; else base.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

        internal virtual void Awaken() { awoken = true; }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            OnRemoved();
            gameObject?.RemoveComponent(this);
            base.DestroyNow();
        }

        internal virtual void OnRemoved() { }

        internal virtual Component CloneComponent()
        {
            // MemberwiseClone copies every field of the component, private and non-serialized ones
            // included, whereas Unity's Instantiate copies only serialized fields and leaves the
            // others at their defaults.
            var copy = (Component)MemberwiseClone();
            copy.awoken = false;
            copy.gameObject = null;
            return copy;
        }

        // point the copy's references into the cloned tree; containers are copied
        internal void RemapReferences(Dictionary<Object, Object> map)
        {
            for (var type = GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                    object value = f.GetValue(this);
                    if (value is Object o)
                    {
                        if (map.TryGetValue(o, out var mapped)) f.SetValue(this, mapped);
                    }
                    else if (value is Array array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
                        f.SetValue(this, copy);
                    }
                    else if (value is IList list && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        var copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var m) ? m : e);
                        f.SetValue(this, copy);
                    }
                }
            }
        }
    }

    public partial class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (awoken && gameObject != null && gameObject.activeInHierarchy) EnabledChanged(value);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy && !destroyed;

        internal virtual void EnabledChanged(bool value) { }
    }
}
