using UnityEngine;

namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// The minimap camera saved with the map: field of view and its matrices.
    /// </summary>
    public class MinimapJson
    {
        public float fov;
        public Matrix4x4 worldToCamera;
        public Matrix4x4 cameraToWorld;
        public Matrix4x4 projection;

        public static MinimapJson FromJson(string json)
        {
            return JsonUtility.FromJson<MinimapJson>(json);
        }
    }
}
