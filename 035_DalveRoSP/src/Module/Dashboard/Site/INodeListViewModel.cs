/*
 * Node list pane contract: a pager of node view models, view-switching commands, a command
 * collection, and commands for selection change, view choice, filtering, showing all files, quick
 * filtering, editing, viewing, selecting, refreshing, deleting and a default action. Loading has
 * its own flag and message, and folder creation pairs a write-only NewFolderName with a
 * CanCreateFolder check.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.SP.Common.Model;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Dashboard.Site
{
    internal interface INodeListViewModel
    {
        IXNodeViewModelPager NodePager { get; }
        /// <summary>
        /// Write-only: a selection can be pushed into the list, but none is read back through this
        /// interface.
        /// </summary>
        IXNodeViewModel SelectedItem { set; }
        ObservableCollection<ICommandViewModel> ChangeViewCommands { get; }
        IEnumerable<ICommandViewModel> CommandCollection { get; }
        ICommand SelectionChangedCommand { get; }
        ICommand ShowViewSelectionCommand { get; }
        ICommand ShowFilterCommand { get; }
        ICommand ShowAllFilesCommand { get; }
        ICommand QuickFilterCommand { get; }
        ICommand EditCommand { get; }
        ICommand ViewCommand { get; }
        ICommand SelectCommand { get; }
        ICommand RefreshCommand { get; }
        ICommand DeleteCommand { get; }
        ICommand DefaultActionCommand { get; }
        bool IsLoading { get; }
        string NodeListLoadingMessage { get; }
        string NewFolderName { set; }
        bool CanCreateFolder { get; }
        DashboardRole Role { set; }

        void UpdateCommandStates(CommandMode mode);

        void ShutDown();
    }
}
