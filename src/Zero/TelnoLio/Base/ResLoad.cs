/*
 * Types around resource loading. LoadParam describes a request and LoadResult carries the loaded
 * ResItem to a callback. ResLoadConfig hands out loaders by type, either shared or new.
 * ResManagerConfig builds asset bundle paths and URLs, and ResDepender answers dependency lookups
 * from a supplied map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zero.TelnoLio.Base
{
    public class LoadParam
    {
        public string resPath;                                      //加载资源的资源路径
        public BaseResLoadType brType;                              //加载资源使用的加载器类型
        public bool isDirectLoad;                                   //是否直接加载
        public bool isNeedCache;                                    //加载的资源是否需要缓存，false的话会立即释放。
        public RIContentType ricType;                               //ResItem的中的资源类型
        public ResManager.LoadFinished onLoaded;                    //加载后的回调
        public object param;                                        //加载这个资源的参数
        public LoadPriority loadPrior;                              //这次加载的优先级
        /// <summary>
        /// Defaults: normal priority, the ABCacheLoad loader, RICT_AB_ASYNC_RESOBJ content, no
        /// direct load and caching on.
        /// </summary>
        public LoadParam(string rp,
            ResManager.LoadFinished f,
            object p = null,
            LoadPriority pr = LoadPriority.Normal,
            BaseResLoadType brt = BaseResLoadType.BRLT_ABCacheLoad,
            RIContentType rict = RIContentType.RICT_AB_ASYNC_RESOBJ,
            bool directLoad = false,
            bool needCache = true)
        {
            this.resPath = rp;
            this.brType = brt;
            this.isDirectLoad = directLoad;
            this.isNeedCache = needCache;
            this.ricType = rict;
            this.onLoaded = f;
            this.param = p;
            this.loadPrior = pr;
        }

        /// <summary>
        /// Field-by-field copy; the callback and param are references, so the copy shares them with
        /// the original.
        /// </summary>
        public LoadParam(LoadParam oth)
        {
            this.resPath = oth.resPath;
            this.brType = oth.brType;
            this.isDirectLoad = oth.isDirectLoad;
            this.isNeedCache = oth.isNeedCache;
            this.ricType = oth.ricType;
            this.onLoaded = oth.onLoaded;
            this.param = oth.param;
            this.loadPrior = oth.loadPrior;
        }

        /// <summary>
        /// Differs from the defaults only in content type RICT_AB.
        /// </summary>
        public static LoadParam ABLoadParam(string rp, ResManager.LoadFinished f, object p = null)
        {
            LoadParam lp = new LoadParam(rp, f, p,
                LoadPriority.Normal,
                BaseResLoadType.BRLT_ABCacheLoad,
                RIContentType.RICT_AB,
                false);
            return lp;
        }

        /// <summary>
        /// Differs from the defaults only in High priority.
        /// </summary>
        public static LoadParam UINormalLoadParam(string rp, ResManager.LoadFinished f, object p = null)
        {
            LoadParam lp = new LoadParam(rp, f, p,
                LoadPriority.High,
                BaseResLoadType.BRLT_ABCacheLoad,
                RIContentType.RICT_AB_ASYNC_RESOBJ,
                false);
            return lp;
        }
    }

    /// <summary>
    /// The item can be null, as the callback in DynamicLoadMgr checks before using it.
    /// </summary>
    public class LoadResult
    {
        public ResItem item;
        public object param;
        public LoadResult(ResItem ri, object p = null)
        {
            item = ri;
            param = p;
        }
    }

    /// <summary>
    /// The Global getters return one static loader per type shared by all callers; the others build
    /// a new loader on each call.
    /// </summary>
    public class ResLoadConfig
    {
        private static ResourceResLoad _rrl = new ResourceResLoad();
        private static ABResLoad _abrl = new ABResLoad();
        private static ABResCacheLoad _abrcl = new ABResCacheLoad();
        /// <summary>
        /// Always returns the shared ABResCacheLoad, whatever the caller needs.
        /// </summary>
        public static BasicResLoad GetGlobalResLoad()
        {
            return _abrcl;
        }

        public static BasicResLoad GetResLoad()
        {
            return new ABResCacheLoad();
        }

        /// <summary>
        /// An unknown type is logged and yields null; GetResLoad behaves the same way.
        /// </summary>
        public static BasicResLoad GetGlobalResLoad(BaseResLoadType brtype)
        {
            BasicResLoad rl = null;
            switch (brtype)
            {
                case BaseResLoadType.BRLT_ResourceLoad:
                    rl = _rrl;
                    break;
                case BaseResLoadType.BRLT_ABLoad:
                    rl = _abrl;
                    break;
                case BaseResLoadType.BRLT_ABCacheLoad:
                    rl = _abrcl;
                    break;
                default:
                    ZLogger.Error("not correct ResLoadType");
                    break;
            }
            return rl;
        }

        public static BasicResLoad GetResLoad(BaseResLoadType brtype)
        {
            BasicResLoad rl = null;
            switch (brtype)
            {
                case BaseResLoadType.BRLT_ResourceLoad:
                    rl = new ResourceResLoad();
                    break;
                case BaseResLoadType.BRLT_ABLoad:
                    rl = new ABResLoad();
                    break;
                case BaseResLoadType.BRLT_ABCacheLoad:
                    rl = new ABResCacheLoad();
                    break;
                default:
                    ZLogger.Error("not correct ResLoadType");
                    break;
            }
            return rl;
        }
    }
    public class ResManagerConfig
    {
        public static string basePath = "";

        public static string coroutineName = "ResManager";
        public static string pathSlash = "/";
        private static string _assetbundleExtName = ".assetbundle";
        private static string _urlPrefix = "";

        public static void SetUrlPrefix(string u)
        {
            _urlPrefix = u;
        }

        /// <summary>
        /// Appends the bundle extension and passes the result to PathHelper.GetWWWResPath, prefixed
        /// by basePath when set. Parts are joined without a separator, so basePath "a/" and
        /// "ui/main" give "a/ui/main.assetbundle".
        /// </summary>
        public static string GetRealPath(string resPath)
        {
            string path = "";
            if (basePath == "")
            {
                path = PathHelper.GetWWWResPath(resPath + _assetbundleExtName);
            }
            else
            {
                path = PathHelper.GetWWWResPath(basePath + resPath + _assetbundleExtName);
            }

            return path;
        }

        public static string GetFilePath(string resPath)
        {
            return resPath + _assetbundleExtName;
        }

        /// <summary>
        /// With no prefix set, this equals GetFilePath.
        /// </summary>
        public static string GetRealUrlPath(string resPath)
        {
            return _urlPrefix + resPath + _assetbundleExtName;
        }
    }

    /// <summary>
    /// Maps each resource path to the paths it depends on, plus a flattened set of every path that
    /// appears as a dependency.
    /// </summary>
    public class ResDepender
    {
        Dictionary<string, List<string>> _resDepInfo = null;
        HashSet<string> _resDependSet = null;
        public void SetDependInfo(Dictionary<string, List<string>> info)
        {
            // The dictionary is kept by reference but the set is built once, so later edits change
            // GetResDepList results but not IsDependedRes.
            _resDepInfo = info;

            _resDependSet = new HashSet<string>();
            foreach (var kvp in _resDepInfo)
            {
                var v = kvp.Value;
                var cnt = v.Count;
                for (int i = 0; i < cnt; i++)
                {
                    _resDependSet.Add(v[i]);
                }
            }
        }

        /// <summary>
        /// Null before SetDependInfo, or for a path without an entry.
        /// </summary>
        public List<string> GetResDepList(string resPath)
        {
            if (null != _resDepInfo)
            {
                List<string> ret = null;
                _resDepInfo.TryGetValue(resPath, out ret);
                return ret;
            }
            return null;
        }

        /// <summary>
        /// False until SetDependInfo has run.
        /// </summary>
        public bool IsDependedRes(string resPath)
        {
            if (null != _resDependSet)
                return _resDependSet.Contains(resPath);

            return false;
        }
    }
}
