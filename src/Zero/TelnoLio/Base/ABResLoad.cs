using UnityEngine;

namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// Loads the bundle resPath.assetbundle (the downloaded copy first). The item's basicRes is the bundle
    /// and its res the bundle's main asset: the one named like the path's last part, else the first one.
    /// </summary>
    public class ABResLoad : BasicResLoad
    {
        public override bool hasDepends
        {
            get { return true; }
        }

        public override ResItem Load(string resPath)
        {
            AssetBundle ab = AssetBundle.LoadFromFile(ResManagerConfig.GetRealPath(resPath));
            if (null == ab)
            {
                return null;
            }

            string name = resPath.Substring(resPath.LastIndexOf('/') + 1);
            Object res = ab.LoadAsset(name);
            if (null == res)
            {
                var all = ab.LoadAllAssets();
                res = all.Length > 0 ? all[0] : null;
            }
            return new ResItem(resPath, res, ab);
        }
    }
}
