// Stand-in for the Unity engine: NavMesh (the added meshes and links; paths over triangles and links, areas from Settings/NavAreas.txt). Not the engine.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.AI
{
    public static partial class NavMesh
    {
        public const int AllAreas = -1;

        internal sealed class Link
        {
            public NavMeshLinkData data;
            public Vector3 start, end;
        }

        internal static readonly List<NavMeshData> datas = new List<NavMeshData>();
        internal static readonly List<Link> links = new List<Link>();
        static string[] _areas;

        // lines "index name" of the project's navigation areas
        public static int GetAreaFromName(string areaName)
        {
            if (_areas == null)
            {
                _areas = new string[32];
                foreach (var line in File.ReadAllLines(Path.Combine(Application.dataPath, "Settings", "NavAreas.txt")))
                {
                    string l = line.Trim();
                    if (l.Length == 0 || l.StartsWith("#")) continue;
                    int sp = l.IndexOf(' ');
                    _areas[int.Parse(l.Substring(0, sp))] = l.Substring(sp + 1).Trim();
                }
            }
            return System.Array.IndexOf(_areas, areaName);
        }

        public static NavMeshDataInstance AddNavMeshData(NavMeshData navMeshData)
        {
            datas.Add(navMeshData);
            return new NavMeshDataInstance { data = navMeshData };
        }

        public static void RemoveNavMeshData(NavMeshDataInstance handle) { datas.Remove(handle.data); }
        public static void RemoveAllNavMeshData() { datas.Clear(); links.Clear(); }

        public static NavMeshLinkInstance AddLink(NavMeshLinkData link) { return AddLink(link, Vector3.zero, Quaternion.identity); }

        public static NavMeshLinkInstance AddLink(NavMeshLinkData link, Vector3 position, Quaternion rotation)
        {
            var l = new Link { data = link, start = position + rotation * link.startPosition, end = position + rotation * link.endPosition };
            links.Add(l);
            return new NavMeshLinkInstance { link = l };
        }

        public static void RemoveLink(NavMeshLinkInstance handle) { links.Remove(handle.link); }

        // Dijkstra over the triangles (neighbours share an edge) and the links; corners are the edge midpoints and link ends
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            var tris = new List<Vector3[]>();
            var keys = new List<int[]>();
            foreach (var d in datas)
                for (int t = 0; t + 2 < d.indices.Length; t += 3)
                    if ((areaMask & (1 << (t / 3 < d.areas.Length ? d.areas[t / 3] : 0))) != 0)
                    {
                        tris.Add(new[] { 0, 1, 2 }.Select(k => d.position + d.rotation * d.vertices[d.indices[t + k]]).ToArray());
                        keys.Add(new[] { 0, 1, 2 }.Select(k => datas.IndexOf(d) * 65536 + d.indices[t + k]).ToArray());
                    }
            int from = Find(tris, sourcePosition), to = Find(tris, targetPosition);
            path.ClearCorners();
            path.status = NavMeshPathStatus.PathInvalid;
            if (from < 0 || to < 0) return false;

            var edges = new List<(int a, int b, Vector3[] via)>();
            for (int i = 0; i < tris.Count; i++)
                for (int j = 0; j < tris.Count; j++)
                {
                    var shared = Enumerable.Range(0, 3).Where(k => keys[j].Contains(keys[i][k])).ToArray();
                    if (i != j && shared.Length == 2) edges.Add((i, j, new[] { (tris[i][shared[0]] + tris[i][shared[1]]) * 0.5f }));
                }
            foreach (var l in links.Where(l => (areaMask & (1 << l.data.area)) != 0))
            {
                int a = Find(tris, l.start), b = Find(tris, l.end);
                if (a < 0 || b < 0) continue;
                edges.Add((a, b, new[] { l.start, l.end }));
                if (l.data.bidirectional) edges.Add((b, a, new[] { l.end, l.start }));
            }

            var dist = Enumerable.Repeat(float.MaxValue, tris.Count).ToArray();
            var prev = new (int node, Vector3[] via)[tris.Count];
            var pos = new Vector3[tris.Count];
            var open = new HashSet<int>(Enumerable.Range(0, tris.Count));
            dist[from] = 0f;
            pos[from] = sourcePosition;
            while (open.Count > 0)
            {
                int n = open.OrderBy(i => dist[i]).First();
                if (dist[n] == float.MaxValue || n == to) break;
                open.Remove(n);
                foreach (var e in edges.Where(e => e.a == n && open.Contains(e.b)))
                {
                    float c = dist[n] + Vector3.Distance(pos[n], e.via[0]) + Vector3.Distance(e.via[0], e.via[e.via.Length - 1]);
                    if (c >= dist[e.b]) continue;
                    dist[e.b] = c;
                    pos[e.b] = e.via[e.via.Length - 1];
                    prev[e.b] = (n, e.via);
                }
            }
            if (dist[to] == float.MaxValue) return false;

            var corners = new List<Vector3> { targetPosition };
            for (int n = to; n != from; n = prev[n].node) corners.InsertRange(0, prev[n].via);
            corners.Insert(0, sourcePosition);
            path.corners = corners.ToArray();
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        // the triangle under or over the point (seen from above), nearest in height
        static int Find(List<Vector3[]> tris, Vector3 p)
        {
            int best = -1;
            float bestDy = 2f;
            for (int i = 0; i < tris.Count; i++)
            {
                Vector3 a = tris[i][0], b = tris[i][1], c = tris[i][2];
                float d = (b.z - c.z) * (a.x - c.x) + (c.x - b.x) * (a.z - c.z);
                if (Mathf.Abs(d) < 1e-6f) continue;
                float u = ((b.z - c.z) * (p.x - c.x) + (c.x - b.x) * (p.z - c.z)) / d;
                float v = ((c.z - a.z) * (p.x - c.x) + (a.x - c.x) * (p.z - c.z)) / d;
                if (u < -1e-4f || v < -1e-4f || u + v > 1.0001f) continue;
                float dy = Mathf.Abs(u * a.y + v * b.y + (1 - u - v) * c.y - p.y);
                if (dy < bestDy) { bestDy = dy; best = i; }
            }
            return best;
        }
    }
}
