/*
 * Child list of the browser: an observable list of node view models with a quick-find helper, a
 * loading flag and message, and the current selection. It provides operations on that selection
 * such as refresh, delete and rename, plus find next or previous, stepping into or out of a
 * container, and sorting by a named target and direction.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Display.Search;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Display.Browser {

  internal interface IChildListViewModel {
    IQuickFindViewModel Finder { get; }

    ObservableCollection<IXNodeViewModel> Items { get; }

    /// <summary>
    /// BrowseMode is write-only here, as on the browser view model, so callers can set it but not
    /// read it back.
    /// </summary>
    BrowseMode BrowseMode { set; }

    bool IsLoading { get; }

    string LoadingMessage { get; }

    IXNodeViewModel SelectedNode { get; }

    IEnumerable<IXId> SelectedIdCollection { get; }

    bool SelfSelection { get; set; }

    ICommand SelectionChangedCommand { get; }

    void RefreshSelection();

    void DeleteSelection();

    void RenameSelection();

    void CreateFolder(string folderName);

    void StartFind();

    void FindNext();

    void FindPrev();

    void StepIntoContainer();

    void StepOutContainer();

    bool Sort(string target, SortDirection direction);

    void SelectNode(IXNode node);

    void ShutDown();
  }
}
