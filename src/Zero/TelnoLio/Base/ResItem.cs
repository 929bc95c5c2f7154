using System.Collections.Generic;
using UnityEngine;

namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// One loaded resource: its asset (res), the bundle it came from (basicRes), a reference count and the
    /// items of its dependencies, which it holds a reference to until it is destroyed.
    /// </summary>
    public class ResItem
    {
        public string resPath;
        public Object res;
        public Object basicRes;
        public int refCount = 0;
        public float requestTime = 0f;
        public List<ResItem> depItems = null;

        public ResItem(string path, Object r, Object basic)
        {
            resPath = path;
            res = r;
            basicRes = basic;
            requestTime = TimeHelper.curRealtime;
        }

        public void RequestUse()
        {
            requestTime = TimeHelper.curRealtime;
            ++refCount;
        }

        public void ReleaseRef()
        {
            if (refCount > 0)
            {
                --refCount;
            }
        }

        /// <summary>
        /// Unloads the bundle with its assets and releases the dependencies.
        /// </summary>
        public void Destroy()
        {
            var bundle = basicRes as AssetBundle;
            if (null != bundle)
            {
                bundle.Unload(true);
            }
            if (null != depItems)
            {
                for (int i = 0; i < depItems.Count; i++)
                {
                    depItems[i].ReleaseRef();
                }
                depItems = null;
            }
            res = null;
            basicRes = null;
        }
    }
}
