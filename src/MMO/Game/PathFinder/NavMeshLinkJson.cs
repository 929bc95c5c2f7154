/*
 * Converts a NavMeshLink component to JSON and back through JsonUtility, carrying the link's
 * settings plus its GameObject's world position and rotation. ToJson reads the component, and
 * FromJson returns the settings as NavMeshLinkData and hands back the stored pose through out
 * parameters, leaving placement to the caller.
 */
using UnityEngine;
using UnityEngine.AI;

namespace MMO.Game.PathFinder
{
    [SerializeField]
    public class NavMeshLinkJson
    {
        public UnityEngine.Vector3 startPoint;
        public UnityEngine.Vector3 endPoint;
        public float width;
        public int cost;
        public int area;      
        public int agentTypeID;
        public bool bidirectional;
        public UnityEngine.Vector3 positon;
        public UnityEngine.Quaternion rotation;

        private NavMeshLinkJson()
        {

        }

        /// <summary>
        /// A null link still yields JSON, with every field at its default value.
        /// </summary>
        public static string ToJson(NavMeshLink nml)
        {
            NavMeshLinkJson nav = new NavMeshLinkJson();
            if (nml != null)
            {
                nav.agentTypeID = nml.agentTypeID; nav.cost = nml.costModifier; nav.width = nml.width;
                nav.startPoint = nml.startPoint;
                nav.endPoint = nml.endPoint;
                nav.bidirectional = nml.bidirectional;
                nav.area = nml.area;
                nav.positon = nml.gameObject.transform.position;
                nav.rotation = nml.gameObject.transform.rotation;
            }
            return JsonUtility.ToJson(nav);
        }

        /// <summary>
        /// The fields cost, startPoint and endPoint map to costModifier, startPosition and
        /// endPosition; the pose has no place in NavMeshLinkData, so it comes back separately.
        /// </summary>
        public static NavMeshLinkData FromJson(string jsonStr,out Vector3 position, out Quaternion rotation)
        {
            NavMeshLinkJson nav = JsonUtility.FromJson<NavMeshLinkJson>(jsonStr);

            NavMeshLinkData nmlInfo = new NavMeshLinkData();
            nmlInfo.agentTypeID = nav.agentTypeID; nmlInfo.costModifier = nav.cost; nmlInfo.width = nav.width;
            nmlInfo.startPosition = nav.startPoint;
            nmlInfo.endPosition = nav.endPoint;
            nmlInfo.bidirectional = nav.bidirectional;
            nmlInfo.area = nav.area;
            position = nav.positon;
            rotation = nav.rotation;

            return nmlInfo;
        }

     }
}
