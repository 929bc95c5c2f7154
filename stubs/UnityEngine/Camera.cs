// Stand-in for the Unity engine: Camera (main by tag, all cameras, culling settings stored; nothing is rendered). Not the engine.
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
        /// <summary>
        /// Unity gives the camera that is rendering now, which is null outside rendering callbacks,
        /// but here it is always the main camera.
        /// </summary>
        public static Camera current => main;
        public static Camera[] allCameras => FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();

        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// Here aspect is always the screen ratio and cannot be set, while in Unity it can be set
        /// and follows the camera's viewport rect.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // projection: screen pixels with z = the distance in front of the camera
        Vector2 HalfView(float distance)
        {
            float h = orthographic ? orthographicSize : distance * (float)System.Math.Tan(fieldOfView * Mathf.PI / 360f);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector2 half = HalfView(l.z);
            return new Vector3((l.x / half.x + 1f) * 0.5f * pixelWidth, (l.y / half.y + 1f) * 0.5f * pixelHeight, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector2 half = HalfView(s.z);
            Vector3 l = new Vector3((s.x / pixelWidth * 2f - 1f) * half.x, (s.y / pixelHeight * 2f - 1f) * half.y, s.z);
            return transform.position + transform.rotation * l;
        }

        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public bool useOcclusionCulling { get; set; } = true;

        float[] _layerCullDistances = new float[32];

        // a copy, as the engine gives
        public float[] layerCullDistances
        {
            get { return (float[])_layerCullDistances.Clone(); }
            set { _layerCullDistances = (float[])value.Clone(); }
        }
    }
}
