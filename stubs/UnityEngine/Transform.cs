// Stand-in for the Unity engine: Transform hierarchy with local and world position, rotation and scale. Not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public int childCount => children.Count;
        public Transform root => _parent == null ? this : _parent.root;

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        /// <summary>
        /// Here the world scale is the per-axis product of the local scales and ignores rotation;
        /// Unity's lossyScale also reflects rotated parents.
        /// </summary>
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        /// <summary>
        /// Scaling by lossyScale before rotating matches Unity's parent-by-parent matrix only when
        /// no ancestor with non-uniform scale has a descendant with a local rotation, such as a
        /// child turned 90° under a parent scaled (2, 1, 1).
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        // about the local axes
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent) return;
            bool wasActive = gameObject != null && gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            _parent?.children.Remove(this);
            _parent = parent;
            _parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            if (gameObject != null && !gameObject.destroyed && wasActive != gameObject.activeInHierarchy)
                Host.ActivationChanged(this, gameObject.activeInHierarchy);
        }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform stays where it is here; in Unity it moves among the scene's root
            // objects.
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(Mathf.Clamp(index, 0, _parent.children.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        internal override Component CloneComponent()
        {
            var copy = (Transform)base.CloneComponent();
            copy.children = new List<Transform>();
            copy._parent = null;
            return copy;
        }

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
            _parent = other._parent;
            if (_parent != null) _parent.children[_parent.children.IndexOf(other)] = this;
            children.AddRange(other.children);
            foreach (var c in children) c._parent = this;
        }
    }
}
