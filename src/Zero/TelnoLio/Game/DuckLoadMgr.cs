/*
 * Holds one loader manager that Init creates and Instance then returns, with a DuckLoadDict per
 * resource type made on first request by GetDict. DuckResult, DuckItem and empty GameObject
 * instances are reused through stacks rather than allocated for each request. Update passes the
 * frame's delta time to every dict, and Destroy tears the dicts down and removes the hidden root.
 * Init must run before Instance is read, and calling it again builds a new instance and root.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// The pooled loader: one DuckLoadDict per resource type, pools of DuckResult, DuckItem and
    /// empty GameObjects, and the hidden root that parks cached instances.
    /// </summary>
    public class DuckLoadMgr
    {
        /// <summary>
        /// Assigned only by Init, so Instance is null until Init has run.
        /// </summary>
        private static DuckLoadMgr _instance;

        private Dictionary<int, DuckLoadDict> _dicts = new Dictionary<int, DuckLoadDict>();
        private Stack<DuckResult> _resultPool = new Stack<DuckResult>();
        private Stack<DuckItem> _itemPool = new Stack<DuckItem>();
        private Stack<GameObject> _emptyPool = new Stack<GameObject>();
        private Transform _cachePool;

        public static DuckLoadMgr Instance
        {
            get { return _instance; }
        }

        public static void Init()
        {
            // Resets the shared counters so that a fresh Init starts counting from zero.
            DuckDefine.loadCount = 0;
            DuckDefine.cacheCount = 0;
            _instance = new DuckLoadMgr();
            GameObject root = new GameObject("_Duck_");
            Object.DontDestroyOnLoad(root);
            root.transform.position = Vector3.one * -1000;
            // Inactive, so whatever is parked here is neither drawn nor updated.
            root.SetActive(false);
            _instance._cachePool = root.transform;
            // Pre-fills the empty pool with DuckDefine.emptyCount objects, each parented under the
            // hidden root by RecycleEmptyGo. A count of zero or less makes none.
            for (int i = 0; i < DuckDefine.emptyCount; i++)
                _instance.RecycleEmptyGo(new GameObject("empty"));
        }

        public Transform cachePool
        {
            get { return _cachePool; }
        }

        /// <summary>
        /// The point that request distances are measured from: the main camera.
        /// </summary>
        public Transform center
        {
            get
            {
                Camera cam = Camera.main;
                return cam != null ? cam.transform : _cachePool;
            }
        }

        public DuckLoadDict GetDict(int resType)
        {
            DuckLoadDict dict;
            // The first request for a type creates its dict, and later requests with the same int
            // get that same dict.
            if (!_dicts.TryGetValue(resType, out dict))
            {
                dict = new DuckLoadDict();
                _dicts.Add(resType, dict);
            }
            return dict;
        }

        /// <summary>
        /// A result handle for one owner. The fourth argument is null or left out at every call
        /// and is not used.
        /// </summary>
        public DuckResult GenDuckResult(ILen len, ILoad load, int resType, object arg = null)
        {
            DuckResult dr = _resultPool.Count > 0 ? _resultPool.Pop() : new DuckResult();
            return dr.SetInfo(len, load, resType);
        }

        public void RecycleDuckResult(DuckResult dr)
        {
            _resultPool.Push(dr);
        }

        public DuckItem GenDuckItem(DuckRes res, DuckResult dr)
        {
            DuckItem item = _itemPool.Count > 0 ? _itemPool.Pop() : new DuckItem();
            return item.SetInfo(res, dr);
        }

        public void RecycleDuckItem(DuckItem item)
        {
            _itemPool.Push(item);
        }

        public GameObject GetEmptyGo()
        {
            GameObject go = _emptyPool.Count > 0 ? _emptyPool.Pop() : new GameObject("empty");
            // The object is still a child of the inactive root, so it stays hidden until the
            // caller reparents it.
            go.SetActive(true);
            return go;
        }

        public void RecycleEmptyGo(GameObject go)
        {
            // Passing false and then resetting position, rotation and scale gives each pooled
            // object an identity local transform for its next user.
            go.transform.SetParent(_cachePool, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            _emptyPool.Push(go);
        }

        public void Update(float deltaTime)
        {
            foreach (DuckLoadDict dict in _dicts.Values)
                dict.Update(deltaTime);
        }

        public void Destroy()
        {
            foreach (DuckLoadDict dict in _dicts.Values)
                dict.Destroy();
            _dicts.Clear();
            _emptyPool.Clear();
            // The pooled empty objects are children of this root, so destroying it removes them
            // together with any parked instances.
            if (_cachePool != null)
                Object.Destroy(_cachePool.gameObject);
        }
    }
}
