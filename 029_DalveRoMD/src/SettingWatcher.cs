/*
 * Watches the user data file's directory for writes to .json files and asks the hub to reload user
 * data when that exact file changes. Setup(hub) must run first, since change events call the hub;
 * Setup(args) drops any earlier watcher before making a new one.
 */
using System.IO;
using DalveRo.Kit.Extensions;

namespace DalveRo.MD
{
  sealed class SettingWatcher
  {
    #region fields

    IHub fHub;

    string fUserDataPath;
    FileSystemWatcher fWatcher;

    public void Setup(IHub hub) {
      fHub = hub;
    }

    public void Setup(dynamic args) {
      _DisposeWatcher();
      _Setup(args);
    }

    void _Setup(dynamic args) {
      fUserDataPath = args.user_data_path;
      _InitializeWatcher(Path.GetDirectoryName(fUserDataPath));
    }

    #endregion

    void _InitializeWatcher(string path) {
      // A missing directory leaves fWatcher null, so no reloads are raised.
      if (!Directory.Exists(path)) return;

      fWatcher = new FileSystemWatcher(path, "*.json"){
        NotifyFilter = NotifyFilters.LastWrite
      };

      fWatcher.Changed += _OnChanged;
      fWatcher.EnableRaisingEvents = true;
    }

    public void Dispose() {
      fHub = null;
      _DisposeWatcher();
    }

    void _DisposeWatcher() {
      // Dispose of our watcher, and its fired events
      if (fWatcher != null) {
        fWatcher.EnableRaisingEvents = false;
        fWatcher.Changed -= _OnChanged;
        fWatcher.Dispose();
      }
      fWatcher = null;
    }

    void _OnChanged(object source, FileSystemEventArgs e) {
      // Other .json files written in the same directory are ignored.
      if (e.FullPath == fUserDataPath) {
        fHub.Notify("ReloadUserData", null);
        return;
      }
    }
  } // class
} // namespace
