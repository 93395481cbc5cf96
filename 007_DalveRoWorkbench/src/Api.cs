/*
 * Exposes a COM object through which a host drives a path-selection dialog and an external zip
 * tool. Initialize stores the owner window handle, the tool path and the log path from a
 * late-bound config object, and SelectPaths and Package read those fields, so it must run first.
 * SelectPaths shows a modal path list owned by the host window and returns the chosen paths.
 * Package asks for a target zip, validates it with _Check and then starts the tool without waiting
 * for it. The static constructor runs ConfigDpi once, before the first instance or static member
 * is used.
 */
using DalveRo.Kit.Extensions;
using System;
using System.Runtime.InteropServices;

namespace DalveRo.Workbench
{
    [ComVisible(true)]
    [Guid("6A8A51F4-EC5A-45C1-B4B5-CD9C4BC54D99")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Api : IApi
    {
        [DllImport("SHCore.dll", EntryPoint = "GetProcessDpiAwareness", SetLastError = true)]
        private static extern void GetProcessDpiAwareness(IntPtr hprocess, out PROCESS_DPI_AWARENESS awareness);

        [DllImport("SHCore.dll", EntryPoint = "SetProcessDpiAwareness", SetLastError = true)]
        private static extern bool SetProcessDpiAwareness(PROCESS_DPI_AWARENESS awareness);

        /// <summary>
        /// Reads the current process's DPI awareness through SHCore and writes it back only when it
        /// reports unaware; any exception, such as DllNotFoundException where SHCore.dll is absent,
        /// is swallowed so that a failure here does not stop Api from loading.
        /// </summary>
        public static void ConfigDpi()
        {
            try
            {
                PROCESS_DPI_AWARENESS awareness;
                GetProcessDpiAwareness(System.Diagnostics.Process.GetCurrentProcess().Handle, out awareness);
                if (awareness == PROCESS_DPI_AWARENESS.Process_DPI_Unaware)
                {
                    SetProcessDpiAwareness(PROCESS_DPI_AWARENESS.Process_DPI_Unaware);
                }
            }
            catch (Exception)
            {
            }
        }

        static Api()
        {
            ConfigDpi();
        }

        public void Initialize(object cfg)
        {
            // Member names are bound at runtime, so cfg must expose ownerHandle, zipExePath and
            // logPath; a missing one throws RuntimeBinderException and leaves the later fields
            // unset.
            dynamic config = cfg;
            fOwnerHandle = (IntPtr)config.ownerHandle;
            fZipExePath = config.zipExePath;
            fLogPath = config.logPath;
        }

        public void ShutDown()
        {
            // Only the owner handle is cleared, so dialogs opened afterwards have no owner window.
            fOwnerHandle = IntPtr.Zero;
        }

        public string SelectPaths(string paths, object nls)
        {
            var viewModel = new SelectPathsViewModel();
            viewModel.Initialize(paths, nls);

            var view = new SelectPathsView { DataContext = viewModel };

            var windowHelper = new System.Windows.Interop.WindowInteropHelper(view);
            // Making the host window the Win32 owner keeps this WPF dialog above it even though
            // the host is not a WPF window.
            windowHelper.Owner = fOwnerHandle;

            var r = view.ShowDialog();
            // ShowDialog yields true when btnSelect_Click sets DialogResult; any other way of
            // closing gives false or null, so the caller gets an empty string rather than a
            // partial selection.
            if (r != true)
            {
                return string.Empty;
            }

            return viewModel.Result;
        }

        public void Package(string dirs, object nls)
        {
            var zipFile = AskZipFile(nls);
            // _Check returns false for an empty zip path, so cancelling the save dialog ends here
            // without a message, while its other failures show one first.
            if (!_Check(dirs, zipFile))
            {
                return;
            }
            Package(dirs, zipFile);
        }

        /// <summary>
        /// Starts the zip program on the checked folders and target.
        /// </summary>
        internal void Package(string dirs, string zipFile)
        {
            // The process is started and left running with no wait for exit, so Package returns
            // while the tool is still working.
            var startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.FileName = fZipExePath;
            // Shell execution is turned off because output redirection, enabled below when
            // fRedirect is set, requires it.
            startInfo.UseShellExecute = false;
            if (fRedirect)
            {
                startInfo.RedirectStandardError = true;
                startInfo.RedirectStandardOutput = true;
            }
            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
            // The tool gets one argument string with the log path second to last and the zip path
            // last. For example, "C:\a;C:\b" becomes "C:\a;C:\b;C:\run.log;C:\out.zip". It is
            // quoted so that paths with spaces stay one argument.
            dirs = dirs + ";" + fLogPath;
            dirs = dirs + ";" + zipFile;
            startInfo.Arguments = "\"" + dirs + "\"";

            var process = new System.Diagnostics.Process
            {
                StartInfo = startInfo,
                EnableRaisingEvents = true
            };
            if (fRedirect)
            {
                process.OutputDataReceived += OnOutputDataReceived;
                process.ErrorDataReceived += OnErrorDataReceived;
            }

            process.Start();
            if (fRedirect)
            {
                // Asynchronous reading may only begin after Start; each line then arrives through
                // the handlers attached above.
                process?.BeginOutputReadLine();
                process?.BeginErrorReadLine();
            }
        }

        private void OnExited(object sender, EventArgs e)
        {
        }

        private void Output(string s)
        {
        }

        private void OnOutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            Output(e.Data);
        }

        private void OnErrorDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            Output(e.Data);
        }

        /// <summary>
        /// Returns the chosen file name, or an empty string when the dialog is cancelled or closed;
        /// nls.title is bound at runtime, and DefaultExt appends .zip when the typed name has no
        /// extension.
        /// </summary>
        private string AskZipFile(dynamic nls)
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Title = nls.title;
            saveFileDialog.DefaultExt = "zip";
            saveFileDialog.Filter = "Zip files (*.zip)|*.zip|All files (*.*)|*.*";

            var r = saveFileDialog.ShowDialog();
            if (r == true)
            {
                return saveFileDialog.FileName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Rejects an empty path, a folder that IsDirectoryWritable reports as not writable, and a
        /// folder that starts with any of the semicolon-separated source folders, compared
        /// case-insensitively after EnsureStartBackSlash. For example, saving to C:\data\out\x.zip
        /// while C:\data is a source is refused, because the archive would land inside a folder
        /// being packed.
        /// </summary>
        private bool _Check(string dirs, string zipFile)
        {
            if (string.IsNullOrEmpty(zipFile))
            {
                return false;
            }

            var tempDir = System.IO.Path.GetDirectoryName(zipFile);
            if (!tempDir.IsDirectoryWritable(false))
            {
                System.Windows.MessageBox.Show("The folder is not writable: " + tempDir);
                return false;
            }

            var fields = dirs.Split(new[] { ';' });
            tempDir = tempDir.EnsureStartBackSlash();
            foreach (var refStr in fields)
            {
                var refDir = refStr.EnsureStartBackSlash();
                if (tempDir.StartsWith(refDir, StringComparison.CurrentCultureIgnoreCase))
                {
                    System.Windows.MessageBox.Show("Cannot save the zip file to the child folder of '" + refStr + "'");
                    return false;
                }
            }

            return true;
        }

        private string fZipExePath;
        private string fLogPath;
        private bool fRedirect;
        private IntPtr fOwnerHandle = IntPtr.Zero;

        private enum PROCESS_DPI_AWARENESS
        {
            Process_DPI_Unaware = 0,
            Process_System_DPI_Aware = 1,
            Process_Per_Monitor_DPI_Aware = 2
        }
    }
}
