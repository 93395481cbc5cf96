/*
 * Collects, waits for finalizers, then collects again to reclaim what finalization released.
 */
#region Using Directives

using System;

#endregion

namespace DalveRo.Library.Util {
  public static class MemoryUtilities  {
    #region Public Methods

    public static void Collect() {
      GC.Collect();
      GC.WaitForPendingFinalizers();
      GC.Collect();
    }

    #endregion
  }
}
