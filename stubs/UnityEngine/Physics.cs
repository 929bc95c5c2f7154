// Stand-in for the Unity engine: Physics ray queries against the colliders' stored boxes. Not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
                // slab test of the ray against the box
                float near = 0f, far = maxDistance;
                Vector3 min = c.bounds.min, max = c.bounds.max;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
                    float k = i == 0 ? d.x : i == 1 ? d.y : d.z;
                    float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
                    float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                    if (Math.Abs(k) < 1e-8f) { if (o < lo || o > hi) near = far + 1f; continue; }
                    float t1 = (lo - o) / k, t2 = (hi - o) / k;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far) hits.Add(new RaycastHit { collider = c, point = origin + d * near, distance = near });
            }
            return hits.ToArray();
        }
    }
}
