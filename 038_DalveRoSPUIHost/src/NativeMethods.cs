/*
 * Declares platform invoke bindings to SHCore.dll for reading and setting the current process DPI
 * awareness, which the host control queries before building its layout.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;

namespace DalveRo.SP.UIHost
{
   /// <summary>
   /// Statics native method definitions.
   /// </summary>
   internal static class NativeMethods
   {
      #region API

      /// <summary>
      /// The members keep these integer values because they are marshalled as plain numbers to and
      /// from the native calls.
      /// </summary>
      public enum PROCESS_DPI_AWARENESS
      {
         Process_DPI_Unaware            = 0,
         Process_System_DPI_Aware       = 1,
         Process_Per_Monitor_DPI_Aware  = 2
      }

      [DllImport("SHCore.dll", SetLastError = true)]
      public static extern void GetProcessDpiAwareness(IntPtr hprocess, out PROCESS_DPI_AWARENESS awareness);

      [DllImport("SHCore.dll", SetLastError = true)]
      public static extern bool SetProcessDpiAwareness(PROCESS_DPI_AWARENESS awareness);

      #endregion API
   }
}
