using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.AI;

namespace MMO.Game.PathFinder
{
    /// <summary>
    /// Holds the current map's navmesh and its links.
    /// </summary>
    public class PathFinder
    {
        private static PathFinder _instance;
        public static PathFinder Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new PathFinder();
                return _instance;
            }
        }

        NavMeshDataInstance _graph;
        List<NavMeshLinkInstance> _links = new List<NavMeshLinkInstance>();

        /// <summary>
        /// Replaces the navmesh; the links stay.
        /// </summary>
        public void SetGraphData(NavMeshData data)
        {
            _graph.Remove();
            if (data != null)
                _graph = NavMesh.AddNavMeshData(data);
        }

        /// <summary>
        /// Adds the links of a link file: a count, then one NavMeshLinkJson string per link.
        /// </summary>
        public void AddNavMeshLink(byte[] bytes)
        {
            using (var r = new BinaryReader(new MemoryStream(bytes)))
            {
                for (int i = 0, n = r.ReadInt32(); i < n; ++i)
                {
                    Vector3 pos;
                    Quaternion rot;
                    var link = NavMeshLinkJson.FromJson(r.ReadString(), out pos, out rot);
                    _links.Add(NavMesh.AddLink(link, pos, rot));
                }
            }
        }

        public void ClearGraphData()
        {
            _graph.Remove();
            foreach (var link in _links)
                link.Remove();
            _links.Clear();
        }
    }
}
