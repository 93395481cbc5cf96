/*
 * Inline recycle bin view: a searchable, refreshable list of recycled items with a selected item
 * and restore and delete commands. It also carries a title, an error message, help and a progress
 * view model.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.Library.Feature;
using DalveRo.SP.Display.RecycleBin;

namespace DalveRo.SP.Display {

  internal interface IRecycleBinViewModel : IInlineViewModel, IResetable {
    IWorkInProgressViewModel ProgressViewModel { get; }

    string ViewTitle { get; }

    /// <summary>
    /// Typed by the recycle bin's own ViewMode enum, which shares its name with two other enums in
    /// other namespaces.
    /// </summary>
    ViewMode ViewMode { get; }

    ObservableCollection<IRecycledItemViewModel> Items { get; }

    IRecycledItemViewModel SelectedItem { get; set; }

    string ErrorMessage { get; }

    bool SearchActivated { get; set; }

    string SearchText { set; }

    ICommand HelpCommand { get; }

    /// <summary>
    /// Takes the view's selected items as a non-generic list.
    /// </summary>
    ICommand SelectionChangedCommand { get; }

    ICommand ShowAllCommand { get; }

    ICommand SearchCommand { get; }

    ICommand TriggerSearchCommand { get; }

    ICommand RefreshCommand { get; }

    ICommand RestoreCommand { get; }

    ICommand DeleteCommand { get; }
  }

}
