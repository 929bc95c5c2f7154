// Stand-in for the Unity engine: SystemInfo (this machine's memory; every texture format is supported). Not the engine.
using System;

namespace UnityEngine
{
    public partial class SystemInfo
    {
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
    }
}
