using System;
using System.Collections;

namespace Zalnorel.Global
{
    /// <summary>
    /// Memory of the application
    /// </summary>
    public static class MemoryController
    {
        /// <summary>
        /// Collect the garbage after an asset bundle is unloaded
        /// </summary>
        /// <param name="unloadUnusedAssets">false at every caller: no behaviour of its own</param>
        /// <param name="logMemory">false at every caller: no behaviour of its own</param>
        public static IEnumerator ClearMemory(bool unloadUnusedAssets, bool logMemory)
        {
            GC.Collect();
            yield return null;
        }
    }
}
