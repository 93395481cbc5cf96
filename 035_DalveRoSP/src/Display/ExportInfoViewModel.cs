/*
 * Collects the target folder of an export, typed or picked in a folder dialog, and writes it into
 * the request on accept. Start builds a new accept command for each request. That command stays
 * disabled while the folder is empty, and LocalFolder's setter re-queries it on each change.
 */
using System.IO;
using System.Windows.Forms;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display.Base;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display
{
  /// <summary>
  /// Asks for the local folder an export writes to.
  /// </summary>
  internal sealed class ExportInfoViewModel : InlineViewModelBase, IExportInfoViewModel
  {
    public ExportInfoViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider)
      : base(xspProvider, prismProvider)
    {
      SelectFolderCommand = new DelegateCommand(_SelectFolder);
    }

    public string LocalFolder
    {
      get { return fLocalFolder; }
      set
      {
        // Only a real change re-queries the accept command, which enables once a folder is set.
        if (SetValue(ref fLocalFolder, value, () => LocalFolder))
          (AcceptCommand as DelegateCommand)?.RaiseCanExecuteChanged();
      }
    }

    public ICommand SelectFolderCommand { get; private set; }

    public override void Start(CommandRequestedEvent evt, string message = "")
    {
      // Trimming before appending gives exactly one trailing separator, whether or not the folder
      // already had one.
      AcceptCommand = new DelegateCommand(() =>
      {
        // The files are written to ToLocation + name, so the folder ends with a separator.
        evt.ToLocation = LocalFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        _HideAndAccept(evt);
      }, () => !string.IsNullOrEmpty(LocalFolder));
      base.Start(evt, message);
    }

    private void _SelectFolder()
    {
      using (var dialog = new FolderBrowserDialog { SelectedPath = LocalFolder ?? string.Empty })
      {
        // Cancelling the dialog leaves the folder unchanged.
        if (dialog.ShowDialog() == DialogResult.OK)
          LocalFolder = dialog.SelectedPath;
      }
    }

    private string fLocalFolder;
  }
}
