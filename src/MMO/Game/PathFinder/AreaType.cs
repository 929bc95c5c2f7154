/*
 * Pairs each navigation area name with its NavMesh area index, looked up once by
 * NavMesh.GetAreaFromName when the class is first used.
 */
using UnityEngine;
using UnityEngine.AI;

namespace MMO.Game.PathFinder
{
    public static class AreaType
    {
        public static string Area_Walkable = "Walkable";
        /// <summary>
        /// Each _A field reads the string field above it, which works because static initializers
        /// run in textual order.
        /// </summary>
        public static int Area_Walkable_A = NavMesh.GetAreaFromName(Area_Walkable);
        public static string Area_Safe = "Safe";
        public static int Area_Safe_A = NavMesh.GetAreaFromName(Area_Safe);
        public static string Area_Not_Walkable = "Not Walkable";
        public static int Area_Not_Walkable_A = NavMesh.GetAreaFromName(Area_Not_Walkable);
        public static string Area_Flyable = "Flyable";
        public static int Area_Flyable_A = NavMesh.GetAreaFromName(Area_Flyable);
        public static string Area_FastWalk = "FastWalk";
        public static int Area_FastWalk_A = NavMesh.GetAreaFromName(Area_FastWalk);
    }
}
