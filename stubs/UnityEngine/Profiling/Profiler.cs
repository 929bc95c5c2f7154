// Stand-in for the Unity engine: Profiler memory figures, read from the .NET runtime. Not the engine.
using System;

namespace UnityEngine.Profiling
{
    public static partial class Profiler
    {
        public static long usedHeapSizeLong => GC.GetTotalMemory(false);
        public static long GetMonoHeapSize() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static long GetMonoUsedSize() { return GC.GetTotalMemory(false); }
        public static long GetTotalAllocatedMemory() { return GC.GetTotalAllocatedBytes(); }
        public static long GetTotalReservedMemory() { return Environment.WorkingSet; }
    }
}
