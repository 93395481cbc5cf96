/*
 * Base for control-panel pages: a dialog title, a selected flag, help and cancel commands, and
 * shutdown.
 */
using System.Windows.Input;

namespace DalveRo.SP.Module.ControlPanel.Base {

  internal interface IConfigViewModel {
    string DialogTitle { get; }

    bool IsSelected { get; }

    ICommand HelpCommand { get; }

    ICommand CancelCommand { get; }

    void ShutDown();
  }

}
