/*
 * Inline import view: an observable list of item strings with add-files, add-folder and delete
 * commands. It also offers a check-in request gated by versioning and check-in flags, a chosen
 * import schema and link attribute names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Display {

  internal interface IImportInfoViewModel : IInlineViewModel, IResetable {
    ObservableCollection<string> Items { get; }

    bool IsVersioningEnabled { get; }

    bool CanCheckin { get; }

    bool IsCheckinRequested { get; set; }

    IEnumerable<ISpImportSchema> ImportSchemas { get; }

    ISpImportSchema SelectedImportSchema { get; set; }

    string LinkAttrNames { get; set; }

    ICommand AddFilesCommand { get; }

    ICommand AddFolderCommand { get; }

    ICommand DeleteItemsCommand { get; }
  }
}
