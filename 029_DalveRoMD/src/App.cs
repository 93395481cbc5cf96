/*
 * Exposes a COM-visible application object that sets process DPI awareness once, applies
 * configuration for crash logging and localized text, and creates editor instances. The static
 * constructor runs the DPI step before the class is first used, and CreateEditor asks for a memory
 * collection before building each editor.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using DalveRo.Kit.Models;

namespace DalveRo.MD {
  [Guid ( "994C331B-9153-4199-908C-E990BBB9C85D" )]
  [ComVisible ( true )]
  [ClassInterface ( ClassInterfaceType.None )]
  public sealed class App : IApp {
    [DllImport ( "SHCore.dll", SetLastError = true )]
    private static extern void GetProcessDpiAwareness ( IntPtr hprocess, out PROCESS_DPI_AWARENESS awareness );
    [DllImport ( "SHCore.dll", SetLastError = true )]
    private static extern bool SetProcessDpiAwareness (
        PROCESS_DPI_AWARENESS awareness );
    private enum PROCESS_DPI_AWARENESS {
      Process_DPI_Unaware = 0,
      Process_System_DPI_Aware = 1,
      Process_Per_Monitor_DPI_Aware = 2
    }
    public static void ConfigDpi () {
      try {
        PROCESS_DPI_AWARENESS awareness;
        // Reads the current process's awareness and calls SetProcessDpiAwareness only when it
        // reports unaware; any exception, such as a missing SHCore.dll, is swallowed so startup
        // continues.
        GetProcessDpiAwareness ( Process.GetCurrentProcess ().Handle, out awareness );
        if ( awareness == PROCESS_DPI_AWARENESS.Process_DPI_Unaware )
          SetProcessDpiAwareness ( PROCESS_DPI_AWARENESS.Process_DPI_Unaware );
      } catch ( Exception ) { }
    }
    static App () => ConfigDpi ();

    public void Configure ( object args ) {
      // Because binding is late, args must carry logPath and nls members; a missing member throws
      // at runtime when it is read.
      dynamic d = args;
      CrashReport.Initialize ( d.logPath );
      Nls.Initialize ( d.nls );
    }

    public object CreateEditor ( object args = null ) {
      PurgeGC ();
      var editor = new Editor ();
      editor.Setup ( args );
      return editor;
    }

    public void PurgeGC () {
      DalveRo.Kit.Memory.Collect2 ();
    }


  }
}
