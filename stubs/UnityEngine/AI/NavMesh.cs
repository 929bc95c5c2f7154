// Stand-in for the Unity engine: NavMesh (the added meshes and links, areas from Settings/NavAreas.txt). Not the engine.
using System.Collections.Generic;
using System.IO;

// the tests look at what the code handed to the navmesh
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("tests")]

namespace UnityEngine.AI
{
    public static partial class NavMesh
    {
        internal sealed class Link
        {
            public Vector3 start, end;
        }

        internal static readonly List<NavMeshData> datas = new List<NavMeshData>();
        internal static readonly List<Link> links = new List<Link>();
        static string[] _areas;

        // the project's navigation areas, in the layer table's form
        public static int GetAreaFromName(string areaName)
        {
            if (_areas == null) _areas = LayerMask.ReadTable(Path.Combine(Application.dataPath, "Settings", "NavAreas.txt"));
            return System.Array.IndexOf(_areas, areaName);
        }

        public static NavMeshDataInstance AddNavMeshData(NavMeshData navMeshData)
        {
            datas.Add(navMeshData);
            return new NavMeshDataInstance { data = navMeshData };
        }

        public static void RemoveNavMeshData(NavMeshDataInstance handle) { datas.Remove(handle.data); }
        public static void RemoveAllNavMeshData() { datas.Clear(); links.Clear(); }

        public static NavMeshLinkInstance AddLink(NavMeshLinkData link, Vector3 position, Quaternion rotation)
        {
            var l = new Link { start = position + rotation * link.startPosition, end = position + rotation * link.endPosition };
            links.Add(l);
            return new NavMeshLinkInstance { link = l };
        }

        public static void RemoveLink(NavMeshLinkInstance handle) { links.Remove(handle.link); }
    }
}
