/*
 * Log page: a debug hint and commands to enable debugging, open a log or the log folder, delete
 * all logs, and go home.
 */
using System.Windows.Input;
using DalveRo.SP.Module.ControlPanel.Base;

namespace DalveRo.SP.Module.ControlPanel.Log {

  internal interface IConfigLogViewModel : IConfigViewModel {
    string DebugHint { get; }

    ICommand EnableDebugCommand { get; }

    ICommand OpenLogCommand { get; }

    ICommand OpenLogFolderCommand { get; }

    ICommand DeleteAllLogsCommand { get; }

    ICommand GoHomeCommand { get; }
  }

}
