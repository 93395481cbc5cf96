/*
 * Import dialog with a folder selector, recent locations, a container path and a write-only file
 * name. It offers upload and help commands and a creation inline view manager.
 */
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.SP.Module.Creation.Folder;
using DalveRo.SP.Module.Creation.InlineView;

namespace DalveRo.SP.Module.Creation.Import {

  internal interface IImportDocumentViewModel {
    string DialogTitle { get; }

    IEnumerable<string> RecentLocations { get; }

    IInlineViewManager ViewManager { get; }

    IFolderSelectorViewModel ContainerSelector { get; }

    string NewFileName { set; }

    string SelectedContainerPath { get; set; }

    bool CanCreateFolder { get; }

    ICommand HelpCommand { get; }

    ICommand UploadCommand { get; }
  }

}
