/*
 * New-document dialog that switches between template and folder selectors and tracks recent
 * locations, the chosen container path and the template URL. It takes a write-only file name and
 * shares a creation inline view manager for confirmation, progress and error views.
 */
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.SP.Module.Creation.Common;
using DalveRo.SP.Module.Creation.Folder;
using DalveRo.SP.Module.Creation.InlineView;
using DalveRo.SP.Module.Creation.Template;

namespace DalveRo.SP.Module.Creation.Document {

  internal interface INewDocumentViewModel {
    string DialogTitle { get; }

    ViewMode ViewMode { get; }

    IEnumerable<string> RecentLocations { get; }

    IInlineViewManager ViewManager { get; }

    ITemplateSelectorViewModel TemplateSelector { get; }

    IFolderSelectorViewModel ContainerSelector { get; }

    string NewFileName { set; }

    string SelectedContainerPath { get; set; }

    string SelectedTemplateUrl { get; }

    bool CanCreateFolder { get; }

    ICommand HelpCommand { get; }

    ICommand DocumentCommand { get; }

    ICommand CancelCommand { get; }
  }

}
