using System;
using UnityEngine;
using Zero.TelnoLio.Base;

namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// Loads the prefab at a resource path and hands one instance of it to the callback (null when
    /// the load fails). The caller owns the instance; Dispose cancels a pending load and releases
    /// the resource.
    /// </summary>
    public class LoadGoItem
    {
        private string _path;
        private Action<UnityEngine.Object> _onLoaded;
        private bool _loading;
        private ResItem _item;

        public LoadGoItem(string path, Action<UnityEngine.Object> onLoaded)
        {
            _path = path;
            _onLoaded = onLoaded;
        }

        public void StartLoad()
        {
            _loading = true;
            ResManager.Instance.LoadRes(_path, LoadDone, null, LoadPriority.Normal);
        }

        private void LoadDone(LoadResult lr)
        {
            _loading = false;
            _item = lr.item;
            GameObject prefab = _item != null ? _item.res as GameObject : null;
            _onLoaded(prefab != null ? GameObject.Instantiate(prefab) : null);
        }

        public void Dispose()
        {
            if (_loading)
                ResManager.Instance.CancelLoadRes(_path, LoadDone);
            _loading = false;
            if (_item != null)
                _item.ReleaseRef();
            _item = null;
        }
    }
}
