using UnityEngine;
using UnityEngine.SceneManagement;
using Zero.TelnoLio.Base;

namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// One map scene: loads its bundle through ResManager, then the scene additively, and calls back
    /// with the bundle's asset (onOK) or on failure (onFail). Dispose unloads the scene and gives the
    /// bundle back.
    /// </summary>
    public class LoadSceneItem
    {
        string _mapPath;
        string _sceneName;
        System.Action<Object> _onOK;
        System.Action _onFail;
        ResItem _item;
        Scene _scene;
        bool _disposed;
        System.Action<bool> _onUnload;

        public LoadSceneItem(string mapPath, System.Action<Object> onOK, System.Action onFail)
        {
            _mapPath = mapPath;
            _sceneName = mapPath.Substring(mapPath.LastIndexOf('/') + 1);
            _onOK = onOK;
            _onFail = onFail;
        }

        public string MapPath { get { return _mapPath; } }

        public string GetSceneName()
        {
            return _sceneName;
        }

        public void StartLoad()
        {
            ResManager.Instance.LoadRes(_mapPath, _BundleOK, null, LoadPriority.High);
        }

        void _BundleOK(LoadResult lr)
        {
            _item = lr.item;
            AsyncOperation op = _item == null ? null : SceneManager.LoadSceneAsync(_sceneName, LoadSceneMode.Additive);
            if (op == null)
            {
                if (_onFail != null)
                    _onFail();
                return;
            }

            _scene = SceneManager.GetSceneAt(SceneManager.sceneCount - 1);
            op.completed += _SceneOK;
        }

        void _SceneOK(AsyncOperation op)
        {
            // disposed while loading: the scene goes at once
            if (_disposed)
            {
                _Unload();
                return;
            }

            if (_onOK != null)
                _onOK(_item.res);
        }

        /// <summary>
        /// Makes the scene the active one, or gives that back to the first scene.
        /// </summary>
        public void SetSceneActiveState(bool active)
        {
            if (!_scene.isLoaded)
                return;

            if (active)
                SceneManager.SetActiveScene(_scene);
            else if (SceneManager.GetActiveScene() == _scene)
                SceneManager.SetActiveScene(SceneManager.GetSceneAt(0));
        }

        /// <summary>
        /// onUnload(true) once the scene is unloaded, or (false) at once when there was none.
        /// </summary>
        public void Dispose(System.Action<bool> onUnload)
        {
            _disposed = true;
            _onUnload = onUnload;
            ResManager.Instance.CancelLoadRes(_mapPath, _BundleOK);
            if (!_scene.IsValid() || _scene.isLoaded)
                _Unload();
        }

        void _Unload()
        {
            AsyncOperation op = _scene.isLoaded ? SceneManager.UnloadSceneAsync(_scene) : null;
            if (_item != null)
            {
                _item.ReleaseRef();
                _item = null;
            }

            if (op != null)
                op.completed += (o) => { if (_onUnload != null) _onUnload(true); };
            else if (_onUnload != null)
                _onUnload(false);
        }
    }
}
