using UnityEngine;

/// <summary>
/// One streamed object of a block: the object areaName/goName inside the prefab prefabName, its
/// baked lightmap (index -1 = none) and its place, by which the block sorts its objects.
/// </summary>
[System.Serializable]
public class DynamicLoadObjData
{
    public string prefabName;
    public string areaName;
    public string goName;
    public int lightmapIndex = -1;
    public Vector4 lightmapScaleOffset;
    public Vector3 position;
}
