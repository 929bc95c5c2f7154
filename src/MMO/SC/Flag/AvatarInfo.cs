/*
 * Caches a model's renderer, animator, radius and height on the model itself, so
 * AvatarFlag.Combine finds and measures them only once.
 */
using UnityEngine;

namespace MMO.SC.Flag
{
    /// <summary>
    /// 用于缓存AvatarFlag里面的信息
    /// 这是为了在用的时候使用GetComponent移除了，如果还需要缓存需要挂载脚本
    /// </summary>
    public class AvatarInfo : MonoBehaviour
    {
        public Renderer render = null;
        public Animator anim = null;
        public float radius = 0.0f;
        public float height = 0.0f;
    }
}
