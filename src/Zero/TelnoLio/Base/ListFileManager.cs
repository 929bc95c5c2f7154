/*
 * Loads whole bundles of text assets into memory as byte arrays keyed by module name, for later
 * lookup by the subclasses. Init runs _Load on CoroutineHelper, which requests each bundle path in
 * turn and waits for its callback before moving to the next. GetBytes marks what was read so that
 * RemoveUsed can drop it, and RemoveAll empties everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// 从资源包读取一组文件(lua、pb)的字节, 按模块名保存. 模块名为包内路径去掉扩展名, '/' 换成 '.'
    /// </summary>
    public abstract class ListFileManager
    {
        /// <summary>
        /// Keys compare without regard to case, so "A.b" and "a.B" are the same module.
        /// </summary>
        private Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private HashSet<string> _used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        protected abstract string[] ListFileResPaths { get; }

        /// <summary>
        /// 开始加载, 完成后回调(是否读到文件, null). 返回的协程可以 yield
        /// </summary>
        public Coroutine Init(Action<bool, object> onLoaded)
        {
            return CoroutineHelper.Instance.StartCoroutine(_Load(onLoaded));
        }

        private IEnumerator _Load(Action<bool, object> onLoaded)
        {
            bool anyLoaded = false;
            foreach (var resPath in ListFileResPaths)
            {
                bool done = false;
                ResManager.Instance.LoadRes(LoadParam.ABLoadParam(resPath, (r) =>
                {
                    // Set first so the wait loop ends even when the bundle is missing and the
                    // callback returns early.
                    done = true;
                    var bundle = null != r.item ? r.item.basicRes as AssetBundle : null;
                    if (null == bundle)
                    {
                        ZLogger.Warning("没有文件包 {0}", resPath);
                        return;
                    }
                    // True once any bundle loads, even one holding no text assets.
                    anyLoaded = true;
                    foreach (var name in bundle.GetAllAssetNames())
                    {
                        var text = bundle.LoadAsset<TextAsset>(name);
                        if (null != text)
                            _files[Path.ChangeExtension(name, null).Replace('/', '.')] = text.bytes;
                    }
                    // Gives back the reference that ResManager hands with each delivered item.
                    r.item.ReleaseRef();
                }));
                while (!done)
                    yield return null;
            }
            if (null != onLoaded)
                onLoaded(anyLoaded, null);
        }

        protected byte[] GetBytes(string name)
        {
            byte[] bytes;
            if (!_files.TryGetValue(name, out bytes))
                return null;
            // Recording the name lets RemoveUsed free it later; after that, GetBytes for the same
            // name returns null.
            _used.Add(name);
            return bytes;
        }

        protected void RemoveUsed()
        {
            // Only names already fetched are removed; unread ones stay for a later GetBytes.
            foreach (var name in _used)
                _files.Remove(name);
            _used.Clear();
        }

        protected void RemoveAll()
        {
            _files.Clear();
            _used.Clear();
        }
    }

    /// <summary>
    /// lua 文件
    /// </summary>
    public class LuaFileManager : ListFileManager
    {
        public static readonly LuaFileManager Instance = new LuaFileManager();

        protected override string[] ListFileResPaths
        {
            get { return new string[] { Game.GameCommPaths.LuaListFileResPath }; }
        }

        public byte[] GetLuaBytes(string luaModule) { return GetBytes(luaModule); }
        public void RemoveUsedLuaBytes() { RemoveUsed(); }
        public void RemoveAllLuaBytes() { RemoveAll(); }
    }

    /// <summary>
    /// pb 协议文件
    /// </summary>
    public class PBFileManager : ListFileManager
    {
        public static readonly PBFileManager Instance = new PBFileManager();

        protected override string[] ListFileResPaths
        {
            get { return new string[] { Game.GameCommPaths.PBListFileResPath }; }
        }

        public void RemoveUsedPBBytes() { RemoveUsed(); }
        public void RemoveAllPBBytes() { RemoveAll(); }
    }
}
