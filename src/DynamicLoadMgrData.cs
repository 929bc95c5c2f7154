using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's streaming settings, on the DynamicLoadMgr root: the bundle folder of the block
/// prefabs and the objects kept in the scene with their baked lightmaps.
/// </summary>
public class DynamicLoadMgrData : MonoBehaviour
{
    [System.Serializable]
    public class KeepInSceneObj
    {
        public GameObject go;
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset;
    }

    public string prefabDir;
    public List<KeepInSceneObj> keepInSceneObjs = new List<KeepInSceneObj>();
}
