/*
 * Recursive helpers over a GameObject's transform hierarchy, each visiting children depth-first
 * before the object itself.
 */
using Zero.TelnoLio.Base;
using System.Collections.Generic;
using UnityEngine;
namespace Zero.TelnoLio.Base
{
    public static class GameObjectExtensions
    {
        static public void SetLayerRecursively(this GameObject go, int layer)
        {
            for (int i = 0; i < go.transform.childCount; ++i)
            {
                SetLayerRecursively(go.transform.GetChild(i).gameObject, layer);
            }
            // The layer is written only where it differs.
            if (layer != go.layer)
                go.layer = layer;
        }
        /// <summary>
        /// Appends to the caller's list without clearing it, so descendants come before their
        /// ancestors.
        /// </summary>
        static public void CollectGameObjectsHasComponent<T>(this GameObject root, List<GameObject> resultList) where T : Component
        {
            for (int i = 0; i < root.transform.childCount; ++i)
            {
                CollectGameObjectsHasComponent<T>(root.transform.GetChild(i).gameObject, resultList);
            }
            if (null != root.GetComponent<T>())
                resultList.Add(root);
        }
    }
};
