// Stand-in for UnityEngine.Profiling.Profiler: samples are no-ops; memory figures come from the .NET runtime.
using System;
using System.Diagnostics;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetMonoUsedSizeLong()
        {
            return GC.GetTotalMemory(false);
        }

        public static long GetMonoHeapSizeLong()
        {
            return GC.GetGCMemoryInfo().HeapSizeBytes;
        }

        public static long GetTotalAllocatedMemoryLong()
        {
            return Process.GetCurrentProcess().PrivateMemorySize64;
        }

        public static long GetTotalReservedMemoryLong()
        {
            // Working set here, not the memory Unity's own allocator reserved.
            return Process.GetCurrentProcess().WorkingSet64;
        }
    }
}
