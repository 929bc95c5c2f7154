// The host's part of the start: the scene the client looks up, the settings it reads, then UMain.
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TelnoLio.Start
{
    public static class GameScene
    {
        // builds the scene; persistentPath is where the device keeps the client's files; without the client
        // (UMain) the scene is bare, for a part run on its own
        public static GameObject Build(string persistentPath, bool withClient = true)
        {
            Host.Clear();
            Application.persistentDataPath = persistentPath;
            Directory.CreateDirectory(persistentPath);
            LayerMask.LoadTable(Path.Combine(Application.dataPath, "Settings", "Layers.txt"));

            var sceneCamera = new GameObject("SceneCamera", typeof(Camera)) { tag = "MainCamera" };
            sceneCamera.transform.SetParent(new GameObject("SceneCameraSlot").transform, false);
            var uRoot = new GameObject("URoot");
            var uiCamera = new GameObject("UICamera", typeof(Camera));
            uiCamera.transform.SetParent(uRoot.transform, false);
            var camera = uiCamera.GetComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = Screen.height / 2f;
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler)) { layer = LayerMask.NameToLayer("UI") };
            canvas.transform.SetParent(uRoot.transform, false);
            var nickLayer = new GameObject("NickLayer", typeof(RectTransform));
            nickLayer.transform.SetParent(canvas.transform, false);
            new GameObject("EventSystem", typeof(EventSystem));

            var main = new GameObject("UMain");
            if (withClient)
                main.AddComponent<MMO.UMain>();
            return main;
        }
    }
}
