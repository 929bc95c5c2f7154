// Stand-in for the Unity engine: SystemInfo (this machine's memory; every texture format is supported; no graphics
// device, as a player run without one). Not the engine.
using System;

namespace UnityEngine
{
    public partial class SystemInfo
    {
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVendor => "None";
        public static string graphicsDeviceVersion => "Null";
        public static int graphicsMemorySize => 0;
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
    }
}
