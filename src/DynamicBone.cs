using UnityEngine;

/// <summary>
/// 动态骨骼: 全局开关由设备配置设置
/// </summary>
public class DynamicBone : MonoBehaviour
{
    public static bool dynamicBoneEnable = true;
}
