/*
 * Folder selector step of document creation. It wraps a browser view model and mirrors the
 * browser's refresh, delete, rename, find and step-in or step-out commands. It also exposes the
 * selected parent and child nodes, the chosen container path and a write-only new folder name.
 */
using System.Windows.Input;
using DalveRo.SP.Display.Browser;
using DalveRo.SP.Module.Creation.Base;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Creation.Folder {

  internal interface IFolderSelectorViewModel : ICreationViewModel {
    string NewFolderName { set; }

    IBrowserViewModel Browser { get; }

    IXNodeViewModel SelectedParentNode { get; }

    IXNodeViewModel SelectedChildNode { get; }

    string SelectedContainerPath { get; }

    ICommand RefreshCommand { get; }

    ICommand DeleteCommand { get; }

    ICommand RenameCommand { get; }

    ICommand StartFindCommand { get; }

    ICommand FindNextCommand { get; }

    ICommand FindPrevCommand { get; }

    ICommand StepIntoContainerCommand { get; }

    ICommand StepOutContainerCommand { get; }
  }

}
