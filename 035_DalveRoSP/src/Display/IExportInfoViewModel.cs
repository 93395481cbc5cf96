/*
 * Inline export view holding a local folder path and a command for picking that folder.
 */
using System.Windows.Input;
using DalveRo.Library.Feature;

namespace DalveRo.SP.Display {

  internal interface IExportInfoViewModel : IInlineViewModel, IResetable {
    string LocalFolder { get; set; }

    ICommand SelectFolderCommand { get; }
  }

}
