/*
 * Browser view model that pairs a parent list of containers with a child list of nodes. It exposes
 * a write-only browse mode, single-selection switching and the selected ids. It also offers
 * commands for refresh, delete, rename, find and stepping into or out of containers, plus folder
 * creation and shutdown.
 */
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Display.Browser {

  internal interface IBrowserViewModel {

    IParentListViewModel ParentCollection { get; }

    IChildListViewModel ChildCollection { get; }

    BrowseMode BrowseMode { set; }

    bool SingleSelection { get; set; }

    ICommand RefreshCommand { get; }

    ICommand DeleteCommand { get; }

    ICommand RenameCommand { get; }

    ICommand StartFindCommand { get; }

    ICommand FindNextCommand { get; }

    ICommand FindPrevCommand { get; }

    ICommand StepIntoContainerCommand { get; }

    ICommand StepOutContainerCommand { get; }

    bool IsSelectionSource(object source);

    IEnumerable<IXId> SelectedIdCollection { get; }

    void SelectNode(IXNode node);

    void CreateFolder(string folderName);

    void ShutDown();
  }
}
