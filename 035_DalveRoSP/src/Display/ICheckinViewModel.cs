/*
 * Inline check-in view model showing the current and next minor and major versions, a comment, a
 * retain-lock option with its message, and optional check-in from a chosen local file.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Model;
using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Display {

  internal interface ICheckinViewModel : IInlineViewModel, IResetable {

    VersionMode VersionMode { get; }

    string NextMinorVersion { get; }

    string NextMajorVersion { get; }

    string CurrentVersion { get; }

    string Comment { get; }

    bool IsRetainLockRequested { get; set; }

    string RetainLockMessage { get; }

    /// <summary>
    /// WarningMessage is settable from outside, unlike the other message properties, which are
    /// read-only.
    /// </summary>
    string WarningMessage { get; set; }

    string CheckInFromFileMessage { get; }

    bool IsFileSelectionEnabled { get; }

    string LocalFileLocation { get; set; }

    ObservableCollection<ICommandViewModel> OptionActions { get; }

    ICommand RetainLockCommand { get; }

    ICommand SelectFileCommand { get; }
  }

}
