/*
 * Hosts assembly loading and diagnostics for the current AppDomain. Initialize records a log path
 * and hooks AssemblyResolve, UnhandledException and FirstChanceException, and ShutDown unhooks
 * them. CollectFrom and Collect fill a case-insensitive map from name to path. The resolve handler
 * looks a missing assembly up in that map and loads the file it finds with Assembly.LoadFrom,
 * while Load takes a comma-separated list of paths and loads them directly. The WPF helpers create
 * a single Application on demand and merge resource dictionaries into it once per path. All
 * logging appends to one text file and does nothing when that file does not exist.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows;
namespace DalveRo
{
    /// <summary>
    /// ClassInterfaceType.None means COM callers reach only the members exposed through IBootStrap,
    /// and the fixed Guid gives the class a stable COM class id.
    /// </summary>
    [
        ComVisible(true),
        Guid("DC86883A-30F9-42BE-8265-4D75892D3125"),
        ClassInterface(ClassInterfaceType.None),
    ]
    public class BootStrap : IBootStrap
    {
        /// <summary>
        /// env is late-bound and must expose log_path. The log file is prepared before the handlers
        /// are attached so that the first resolve miss or exception can already be written.
        /// </summary>
        public void Initialize(dynamic env)
        {
            _EnsureLogFile(env.log_path);
            _Subscribe();
        }

        public void ShutDown()
        {
            // Removing newly built delegates works because delegate equality compares target and
            // method, so these match the ones added in _Subscribe.
            _Unsubscribe();
        }

        /// <summary>
        /// Registers each *.dll directly in dirPath, not in subdirectories, under its file name
        /// without extension, so libs\Foo.Bar.dll becomes key Foo.Bar. A missing directory is
        /// ignored.
        /// </summary>
        public void CollectFrom(string dirPath)
        {
            if (Directory.Exists(dirPath))
            {
                DirectoryInfo dir_info = new DirectoryInfo(dirPath);
                foreach (FileInfo fileInfo in dir_info.GetFiles("*.dll"))
                {
                    string asmName = Path.GetFileNameWithoutExtension(fileInfo.Name);
                    Collect(asmName, fileInfo.FullName);
                }
            }
        }

        /// <summary>
        /// A later call with the same name, compared case-insensitively, replaces the earlier path,
        /// and a nonexistent file is ignored. Nothing is loaded here; loading happens when the
        /// runtime asks through AssemblyResolve.
        /// </summary>
        public void Collect(string asmName, string asmPath)
        {
            if (File.Exists(asmPath))
            {
                fCache[asmName] = asmPath;
            }
        }

        /// <summary>
        /// Reports whether a path is registered under the name, not whether the assembly has been
        /// loaded.
        /// </summary>
        public bool IsLoaded(string asmName)
        {
            return fCache.ContainsKey(asmName);
        }

        /// <summary>
        /// Entries are trimmed in _Load, so "a.dll, b.dll" loads both files. An empty entry, such
        /// as the middle one in "a.dll,,b.dll", is logged and skipped.
        /// </summary>
        public void Load(string asmPaths)
        {
            foreach (string asmPath in asmPaths.Split(','))
            {
                _Load(asmPath);
            }
        }

        /// <summary>
        /// Only one Application may exist per AppDomain, so this returns false when one already
        /// exists and returns true only when this call created it.
        /// </summary>
        public bool StartWpfApp()
        {
            if (Application.Current != null)
            {
                return false;
            }

            Application app = new Application();
            // Keeps the application running after its windows close, until ShutdownWpfApp calls
            // Shutdown.
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            return Application.Current != null;
        }

        public void ShutdownWpfApp()
        {
            Application app = Application.Current;
            if (app != null) app.Shutdown();
        }

        /// <summary>
        /// stylePath must be an absolute URI. The path is recorded only after the merge succeeds,
        /// so a load that throws can be retried, and a repeated path, compared case-insensitively,
        /// is merged only once.
        /// </summary>
        public void LoadWpfStyle(string stylePath)
        {
            StartWpfApp();
            Application app = Application.Current;
            if (app == null) return;
            if (fPathStorage.Contains(stylePath)) return;
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = new Uri(stylePath, UriKind.Absolute);
            app.Resources.MergedDictionaries.Add(rd);
            fPathStorage.Add(stylePath);
        }

        /// <summary>
        /// First-chance logging stays off until this is called with true.
        /// </summary>
        public void ToggleFCE(bool value)
        {
            fFCEEnabled = value;
        }

        /// <summary>
        /// The runtime calls this for an assembly it could not locate, and returning null lets that
        /// load fail as it would without the handler. Satellite ".resources" misses are not logged
        /// here.
        /// </summary>
        private Assembly _OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            string asmPath = _GetAssemblyPath(args.Name);

            if (asmPath == null)
            {
                if (!args.Name.Contains(".resources,")) _Log("[!asmPath]", args.Name);
                return null;
            }
            
            return _Load(asmPath);
        }

        private void _OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = e.ExceptionObject as Exception;
            if (ex != null) _Log(ex, "[UE]");
        }

        /// <summary>
        /// Logging can raise first-chance exceptions of its own, for example from file I/O that
        /// _Log catches, and these would re-enter this handler on the same thread. fInFCE is
        /// per-thread, so it blocks that recursion without muting other threads.
        /// </summary>
        private void _OnFirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            if (!fFCEEnabled || fInFCE) return;
            Exception ex = e.Exception;
            if (ex == null) return;
            fInFCE = true;
            try
            {
                _Log(ex, "[FCE]");
            }
            finally
            {
                fInFCE = false;
            }
        }

        /// <summary>
        /// A failure to create the file is ignored; _Log then finds no file and writes nothing.
        /// </summary>
        private void _EnsureLogFile(string logPath)
        {
            fLogPath = logPath;
            if (!File.Exists(fLogPath))
            {
                try
                {
                    File.Create(fLogPath).Close();
                }
                catch { }
            }
        }

        private void _Subscribe()
        {
            AppDomain d = AppDomain.CurrentDomain;
            d.AssemblyResolve += new ResolveEventHandler(_OnAssemblyResolve);
            d.UnhandledException += new UnhandledExceptionEventHandler(_OnUnhandledException);
            d.FirstChanceException += new EventHandler<FirstChanceExceptionEventArgs>(_OnFirstChanceException);
        }

        private void _Unsubscribe()
        {
            AppDomain d = AppDomain.CurrentDomain;
            d.AssemblyResolve -= new ResolveEventHandler(_OnAssemblyResolve);
            d.UnhandledException -= new UnhandledExceptionEventHandler(_OnUnhandledException);
            d.FirstChanceException -= new EventHandler<FirstChanceExceptionEventArgs>(_OnFirstChanceException);
        }

        private string _GetAssemblyPath(string asmFullName)
        {
            AssemblyName asmName = new AssemblyName(asmFullName);
            if (fCache.ContainsKey(asmName.Name)) return fCache[asmName.Name];
            if (!asmName.Name.EndsWith(".resources")) _Log("[!Cache]", asmName.Name);
            return null;
        }

        private Assembly _Load(string asmPath)
        {
            asmPath = asmPath.Trim();
            if (string.IsNullOrEmpty(asmPath)) { _Log("[asmPath!]", asmPath); return null; }
            Assembly asm = Assembly.LoadFrom(asmPath);

            if (asm == null)
            {
                _Log("[!asm]", asmPath);
                return null;
            }

            return asm;
        }

        /// <summary>
        /// Writes a timestamp line, tagged with suffix when one is given, then the message and the
        /// stack trace. Any I/O error is swallowed.
        /// </summary>
        private void _Log(Exception ex, string suffix = "")
        {
            if (!File.Exists(fLogPath)) { return; }

            try
            {
                if (string.IsNullOrEmpty(suffix))
                {
                    File.AppendAllText(fLogPath, DateTime.Now.ToString() + Environment.NewLine);
                }
                else
                {
                    File.AppendAllText(fLogPath, DateTime.Now.ToString() + " " + suffix + Environment.NewLine);
                }

                File.AppendAllText(fLogPath, ex.Message + Environment.NewLine);
                File.AppendAllText(fLogPath, ex.StackTrace + Environment.NewLine);
            }
            catch { }
        }


        private void _Log(string msg)
        {
            if (!File.Exists(fLogPath)) { return; }
            File.AppendAllText(fLogPath, msg + Environment.NewLine);
        }

        /// <summary>
        /// Joins prefix and message with a space, for example "[!Cache] Foo".
        /// </summary>
        private void _Log(string prefix, string msg)
        {
            _Log(prefix + " " + msg);
        }

        private readonly Dictionary<string, string> fCache = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> fPathStorage = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private string fLogPath;
        private bool fFCEEnabled;
        /// <summary>
        /// Per-thread re-entrancy flag for _OnFirstChanceException.
        /// </summary>
        [ThreadStatic]
        private static bool fInFCE;
    }
}
