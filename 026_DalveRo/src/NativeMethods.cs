/*
 * Wraps native calls from SHCore.dll and shlwapi.dll. They read and set the process DPI awareness
 * and compare strings the way Windows Explorer orders names, where runs of digits are compared by
 * numeric value. Both DPI helpers swallow every exception, so a failing native call never reaches
 * the caller.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DalveRo
{
    public static class NativeMethods
    {
        [DllImport("SHCore.dll", SetLastError = true)]
        private static extern bool SetProcessDpiAwareness(PROCESS_DPI_AWARENESS awareness);

        [DllImport("SHCore.dll", SetLastError = true)]
        private static extern void GetProcessDpiAwareness(IntPtr hprocess, out PROCESS_DPI_AWARENESS awareness);

        /// <summary>
        /// The values match the Win32 PROCESS_DPI_AWARENESS enumeration, and the native calls rely
        /// on these exact numbers.
        /// </summary>
        private enum PROCESS_DPI_AWARENESS
        {
            Process_DPI_Unaware = 0,
            Process_System_DPI_Aware = 1,
            Process_Per_Monitor_DPI_Aware = 2
        }

        public static void ConfigDpi(bool dpiAware)
        {
            // When dpiAware is true the process is left untouched. Otherwise the current awareness
            // is read and, only if it is unaware, set to unaware again.
            if (dpiAware)
            {
                return;
            }

            try
            {
                GetProcessDpiAwareness(Process.GetCurrentProcess().Handle, out PROCESS_DPI_AWARENESS value);
                if (value == PROCESS_DPI_AWARENESS.Process_DPI_Unaware)
                {
                    SetProcessDpiAwareness(PROCESS_DPI_AWARENESS.Process_DPI_Unaware);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void EnablePerMonitorDpi()
        {
            try
            {
                // The result of the native call is not checked, so a call that fails leaves the
                // awareness as it was without notice.
                SetProcessDpiAwareness(PROCESS_DPI_AWARENESS.Process_Per_Monitor_DPI_Aware);
            }
            catch (Exception)
            {
            }
        }

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern int StrCmpLogicalW(String psz1, String psz2);

        public static int StrCmpLogical(string s1, string s2)
        {
            // Nulls are handled here so the native call never receives one. Two nulls are equal
            // and a null sorts before any string, so (null, "a") gives -1. Two real strings go to
            // StrCmpLogicalW, which puts "file2" before "file10" because 2 < 10.
            if ((s1 == null) && (s2 == null))
            {
                return 0;
            }
            else if (s1 != null && s2 == null)
            {
                return 1;
            }
            else if (s1 == null && s2 != null)
            {
                return -1;
            }

            return StrCmpLogicalW(s1, s2);
        }
    }
}
