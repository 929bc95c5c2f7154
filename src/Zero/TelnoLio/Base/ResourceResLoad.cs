/*
 * Loads an asset by path with Unity's Resources.Load and wraps it in a ResItem, giving null when
 * no asset is found at that path.
 */
using UnityEngine;

namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// Loads from the packaged Resources folder.
    /// </summary>
    public class ResourceResLoad : BasicResLoad
    {
        public override ResItem Load(string resPath)
        {
            Object res = Resources.Load(resPath);
            if (null == res)
            {
                return null;
            }
            return new ResItem(resPath, res, null);
        }
    }
}
