/*
 * Wraps Windows shell APIs for process DPI awareness and for natural-order string comparison.
 * Errors from the DPI calls are swallowed, and the comparison falls back to culture-aware text
 * comparison when the native library cannot be loaded.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DalveRo.Kit
{
    public static class NativeMethods
    {
        [DllImport("SHCore.dll", SetLastError = true)]
        private static extern void GetProcessDpiAwareness(
            IntPtr hprocess,
            out PROCESS_DPI_AWARENESS awareness);

        [DllImport("SHCore.dll", SetLastError = true)]
        private static extern bool SetProcessDpiAwareness(PROCESS_DPI_AWARENESS awareness);

        public static void ConfigDpi(bool dpiAware)
        {
            if (dpiAware) return;

            // Any exception from the native calls is swallowed, including a failure to load
            // SHCore.dll, so the process keeps whatever awareness it already has.
            try
            {
                PROCESS_DPI_AWARENESS awareness;
                GetProcessDpiAwareness(Process.GetCurrentProcess().Handle, out awareness);

                if (awareness == PROCESS_DPI_AWARENESS.Process_DPI_Unaware)
                    SetProcessDpiAwareness(PROCESS_DPI_AWARENESS.Process_DPI_Unaware);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The bool result is discarded and exceptions are swallowed, so a failed request goes
        /// unnoticed by the caller.
        /// </summary>
        public static void EnablePerMonitorDpi()
        {
            try
            {
                SetProcessDpiAwareness(PROCESS_DPI_AWARENESS.Process_Per_Monitor_DPI_Aware);
            }
            catch (Exception)
            {
            }
        }

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern int StrCmpLogicalW(string psz1, string psz2);

        /// <summary>
        /// Null sorts before any string and two nulls compare equal, so (null, "a") gives -1 and
        /// ("a", null) gives 1. Only two non-null strings reach the native call.
        /// </summary>
        public static int StrCmpLogical(string s1, string s2)
        {
            if (s1 == null && s2 == null) return 0;
            if (s1 != null) return s2 == null ? 1 : _StrCmpLogical(s1, s2);
            return -1;
        }

        private static int _StrCmpLogical(string s1, string s2)
        {
            try
            {
                return StrCmpLogicalW(s1, s2);
            }
            catch (DllNotFoundException)
            {
                // No shlwapi off Windows (Mono): compare as plain text.
                return string.Compare(s1, s2, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        private enum PROCESS_DPI_AWARENESS
        {
            Process_DPI_Unaware = 0,
            Process_System_DPI_Aware = 1,
            Process_Per_Monitor_DPI_Aware = 2
        }
    }
}
