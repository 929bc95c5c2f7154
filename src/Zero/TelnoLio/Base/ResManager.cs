/*
 * Queues resource requests and serves them a few per frame from one coroutine, or at once for
 * direct loads. Each load gets a loader from ResLoadConfig and reuses a cached item when both the
 * loader and the request allow it. Otherwise it loads the dependencies first, holding one
 * reference to each, then loads the resource itself and puts it in the pool. DoLoad adds the
 * caller's reference and calls back even when loading failed, passing a null item.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// Loads resources by path, a few a frame on CoroutineHelper, High priority first. A resource's
    /// dependencies (resDepender) are loaded and referenced before it. Items of caching loaders stay in a
    /// ResCachePool, whose sweep (Update) frees the ones nobody references any more. Each delivered item
    /// carries one reference for the caller, who gives it back with ReleaseRef.
    /// </summary>
    public class ResManager
    {
        public delegate void LoadFinished(LoadResult r);

        private static ResManager _instance = null;

        public static ResManager Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new ResManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Caps the queued loads started per frame: ten waiting requests take three frames (4, 4,
        /// 2).
        /// </summary>
        const int LOAD_NUM_PER_FRAME = 4;
        /// <summary>
        /// Bounds dependency recursion so a cycle in the dependency lists cannot recurse forever;
        /// dependencies past this depth are not loaded.
        /// </summary>
        const int MAX_DEPEND_DEPTH = 16;

        public ResDepender resDepender = new ResDepender();

        private ResCachePool _cachePool = new ResCachePool();
        private List<LoadParam> _waitList = new List<LoadParam>();
        private CoroutineHelper _runner = null;
        private bool _isRunning = false;

        public void LoadRes(string resPath, LoadFinished onLoaded, object param = null, LoadPriority prior = LoadPriority.Normal)
        {
            LoadRes(new LoadParam(resPath, onLoaded, param, prior));
        }

        public void LoadRes(LoadParam lp)
        {
            // Direct loads skip the queue and call back before LoadRes returns.
            if (lp.isDirectLoad)
            {
                DoLoad(lp);
                return;
            }

            int idx = _waitList.Count;
            if (lp.loadPrior == LoadPriority.High)
            {
                // High requests go after any existing High ones and before the rest: [H1, N1] plus
                // H2 gives [H1, H2, N1]. Every other priority goes to the end.
                idx = _waitList.FindIndex(w => w.loadPrior != LoadPriority.High);
                if (idx < 0)
                {
                    idx = _waitList.Count;
                }
            }
            _waitList.Insert(idx, lp);

            // the runner is gone when its object was destroyed
            if (!_isRunning || null == _runner)
            {
                _isRunning = true;
                _runner = CoroutineHelper.Instance;
                _runner.StartCoroutine(_RunLoads());
            }
        }

        /// <summary>
        /// The waiting request with this path and callback is dropped; its callback never fires.
        /// </summary>
        public void CancelLoadRes(string resPath, LoadFinished onLoaded)
        {
            // Only affects requests still waiting; a direct load, or one already started, still
            // calls back. Matching uses delegate equality.
            _waitList.RemoveAll(w => w.resPath == resPath && w.onLoaded == onLoaded);
        }

        /// <summary>
        /// Loads without caching and hands over just the asset (null on failure); the item is released
        /// after the callback.
        /// </summary>
        public void SimLoadRes(string resPath, Action<UnityEngine.Object> onLoaded)
        {
            LoadRes(new LoadParam(resPath, (r) =>
            {
                onLoaded(null != r.item ? r.item.res : null);
                if (null != r.item)
                {
                    r.item.ReleaseRef();
                    // The item was not cached, so after its reference is given back it is
                    // destroyed here rather than left to the pool sweep.
                    r.item.Destroy();
                }
            }, null, LoadPriority.High, BaseResLoadType.BRLT_ABCacheLoad, RIContentType.RICT_AB_ASYNC_RESOBJ, false, false));
        }

        public void Update()
        {
            _cachePool.Update();
        }

        public void Clearup()
        {
            _cachePool.Clearup();
        }

        public string LogPoolState()
        {
            return _cachePool.LogPoolState();
        }

        private IEnumerator _RunLoads()
        {
            while (_waitList.Count > 0)
            {
                // Yields before serving, so queued loads never complete inside the LoadRes call
                // that queued them.
                yield return null;
                for (int i = 0; i < LOAD_NUM_PER_FRAME && _waitList.Count > 0; i++)
                {
                    LoadParam lp = _waitList[0];
                    _waitList.RemoveAt(0);
                    DoLoad(lp);
                }
            }
            // The loop ends once the queue is empty; the next LoadRes then starts a new coroutine.
            _isRunning = false;
        }

        private void DoLoad(LoadParam lp)
        {
            ResItem item = GetItem(lp.resPath, lp.brType, lp.isNeedCache, 0);
            if (null != item)
            {
                // This is the caller's reference, matched later by the caller's ReleaseRef.
                item.RequestUse();
            }
            else
            {
                ZLogger.Error("LoadRes({0}) failed", lp.resPath);
            }

            if (null != lp.onLoaded)
            {
                // A throwing callback is logged, so the rest of the queue still loads.
                try
                {
                    lp.onLoaded(new LoadResult(item, lp.param));
                }
                catch (Exception e)
                {
                    ZLogger.Error("LoadRes({0}) callback failed: {1}", lp.resPath, e);
                }
            }
        }

        private ResItem GetItem(string resPath, BaseResLoadType brType, bool needCache, int depth)
        {
            BasicResLoad loader = ResLoadConfig.GetGlobalResLoad(brType);
            if (null == loader)
            {
                return null;
            }

            // Caching needs both the loader's support and the request's consent.
            bool isCache = loader.isCache && needCache;
            ResItem item = isCache ? _cachePool.OnlyGetResItem(resPath) : null;
            if (null != item)
            {
                // A cached hit is returned as is; its dependencies were referenced when it was
                // first loaded.
                return item;
            }

            List<ResItem> depItems = null;
            List<string> deps = loader.hasDepends ? resDepender.GetResDepList(resPath) : null;
            if (null != deps && depth < MAX_DEPEND_DEPTH)
            {
                depItems = new List<ResItem>();
                for (int i = 0; i < deps.Count; i++)
                {
                    // Dependencies always load as cached bundles, each holding one reference owned
                    // by the item that needs it.
                    ResItem depItem = GetItem(deps[i], BaseResLoadType.BRLT_ABCacheLoad, true, depth + 1);
                    if (null != depItem)
                    {
                        depItem.RequestUse();
                        depItems.Add(depItem);
                    }
                    else
                    {
                        // A missing dependency is logged, but the resource still loads.
                        ZLogger.Error("LoadRes({0}) dependency {1} not found", resPath, deps[i]);
                    }
                }
            }

            item = loader.Load(resPath);
            if (null == item)
            {
                if (null != depItems)
                {
                    // Gives back the dependency references taken above when the resource itself
                    // fails to load.
                    depItems.ForEach(d => d.ReleaseRef());
                }
                return null;
            }

            item.depItems = depItems;
            if (isCache)
            {
                _cachePool.AddResItem(resPath, item);
            }
            return item;
        }
    }
}
