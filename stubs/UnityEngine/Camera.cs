// Stand-in for the Unity engine: Camera (main by tag, all cameras, culling settings stored; nothing is rendered). Not the engine.
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera current => main;
        public static Camera[] allCameras => FindObjectsOfType<Camera>();
        public static int allCamerasCount => allCameras.Length;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        float[] _layerCullDistances = new float[32];

        // a copy, as the engine gives
        public float[] layerCullDistances
        {
            get { return (float[])_layerCullDistances.Clone(); }
            set { _layerCullDistances = (float[])value.Clone(); }
        }
    }
}
