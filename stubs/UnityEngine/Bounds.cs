// Stand-in for the Unity engine: Bounds (axis-aligned box). Not the engine.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }
}
