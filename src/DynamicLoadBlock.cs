using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scenery block under the scene's DynamicLoadMgr: the objects streamed in once the camera's
/// caster comes near its position. DynamicLoadMgr disables it once used.
/// </summary>
public class DynamicLoadBlock : MonoBehaviour
{
    public List<DynamicLoadObjData> ObjDatas = new List<DynamicLoadObjData>();

    /// <summary>
    /// Near to far from pos.
    /// </summary>
    public void SortObjDatas(Vector3 pos)
    {
        ObjDatas.Sort((a, b) => Vector3.Distance(pos, a.position).CompareTo(Vector3.Distance(pos, b.position)));
    }
}
