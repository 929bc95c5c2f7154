using UnityEngine;

namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// Conversions between the map and the minimap through the saved minimap camera.
    /// </summary>
    public static class MapUtil
    {
        /// <summary>
        /// The screen position (origin bottom left) of a map point on the minimap.
        /// </summary>
        public static Vector2 OnScreenPos(Matrix4x4 worldToCamera, Matrix4x4 projection, Vector3 scenePos, int screenW, int screenH)
        {
            Vector4 clip = projection * (worldToCamera * new Vector4(scenePos.x, scenePos.y, scenePos.z, 1f));
            if (clip.w == 0f)
                return Vector2.zero;
            return new Vector2((clip.x / clip.w + 1f) * 0.5f * screenW, (clip.y / clip.w + 1f) * 0.5f * screenH);
        }

        /// <summary>
        /// Casts the ray of a minimap pixel from the saved camera onto the ground plane (y = 0).
        /// </summary>
        public static bool RayFromMatrix4x4(Matrix4x4 cameraToWorld, float fov, int x, int y, int screenW, int screenH, out Vector3 groundPos)
        {
            groundPos = Vector3.zero;
            if (screenW <= 0 || screenH <= 0)
                return false;

            float tan = (float)System.Math.Tan(fov * 0.5 * System.Math.PI / 180.0);
            // the camera looks down its -z axis
            var dir = new Vector3((2f * x / screenW - 1f) * tan * screenW / screenH, (2f * y / screenH - 1f) * tan, -1f);
            Vector3 origin = cameraToWorld.MultiplyPoint(Vector3.zero);
            dir = cameraToWorld.MultiplyVector(dir);
            if (dir.y >= 0f)
                return false;

            groundPos = origin + dir * (-origin.y / dir.y);
            return true;
        }
    }
}
