/*
 * A lazily created singleton that asks ResManager for the shader list asset bundle, loads every
 * Shader in it when the load reports back, and holds the bundle's ResItem until Destroy releases
 * its reference. Init's callback runs whether or not the bundle was found, so startup continues
 * even without shaders.
 */
using System;
using UnityEngine;
using Zero.TelnoLio.Game;

namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// Loads the shader list bundle and keeps it, so Shader.Find knows its shaders.
    /// </summary>
    public class ShaderManager
    {
        private static ShaderManager _instance = null;

        public static ShaderManager Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new ShaderManager();
                }
                return _instance;
            }
        }

        private ResItem _shaderItem = null;

        public void Init(Action onLoaded)
        {
            ResManager.Instance.LoadRes(LoadParam.ABLoadParam(GameCommPaths.ShaderListFileResPath, (r) =>
            {
                _shaderItem = r.item;
                if (null != _shaderItem)
                {
                    // The returned array is used only for the count that is logged.
                    var shaders = (_shaderItem.basicRes as AssetBundle).LoadAllAssets<Shader>();
                    ZLogger.Info("ShaderManager: {0} shaders", shaders.Length);
                }
                else
                {
                    ZLogger.Error("ShaderManager: no shader list {0}", GameCommPaths.ShaderListFileResPath);
                }
                if (null != onLoaded)
                {
                    onLoaded();
                }
            }));
        }

        public void Destroy()
        {
            if (null != _shaderItem)
            {
                _shaderItem.ReleaseRef();
                // Clearing the field after releasing makes a second Destroy do nothing.
                _shaderItem = null;
            }
        }
    }
}
