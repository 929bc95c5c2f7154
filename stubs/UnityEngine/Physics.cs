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
                if (!c.gameObject.activeInHierarchy) continue;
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

        // the queries with a layer mask hit only colliders on the mask's layers
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return Array.FindAll(RaycastAll(ray.origin, ray.direction, maxDistance), h => (layerMask & (1 << h.collider.gameObject.layer)) != 0);
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return RaycastAll(ray, maxDistance, layerMask).Length > 0; }

        // a sphere cast is tested as a thin ray: the radius is not used
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask) { return RaycastAll(ray, maxDistance, layerMask); }
        public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask) { return Raycast(ray, maxDistance, layerMask); }

        // the colliders whose box comes within the radius of the point
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var found = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 min = c.bounds.min, max = c.bounds.max;
                var p = new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z));
                if ((p - position).sqrMagnitude <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
