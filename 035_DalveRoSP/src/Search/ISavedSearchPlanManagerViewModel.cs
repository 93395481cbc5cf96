/*
 * Saved-search manager: an observable plan list with a settable selection and a shared/private
 * filter mode, commands to filter, delete and clone, and command groups for modify, save and
 * revert. Initialize supplies the factory that turns an ISearchPlan into a view model.
 * CreateSearch takes a name and a request-based factory, and Exit takes a commit mode and an
 * action.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.Library.Feature;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Message;
using DalveRo.SP.Search.Core;
using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Search
{
    /// <summary>
    /// None is the first member, so an unassigned filter mode is None.
    /// </summary>
    internal enum SearchPlanFilterMode
    {
        None,
        Shared,
        Private
    }

    internal interface ISavedSearchPlanManagerViewModel : IShutDown
    {
        ISearchPlanViewModel SelectedSearch { get; set; }
        ObservableCollection<ISearchPlanViewModel> SearchList { get; }
        SearchPlanFilterMode FilterMode { get; set; }
        ICommand FilterSearchPlansCommand { get; }
        ICommand DeleteSearchCommand { get; }
        ICommand CloneSearchCommand { get; }
        IEnumerable<ICommandViewModel> ModifySearchCommands { get; }
        IEnumerable<ICommandViewModel> SaveSearchCommands { get; }
        IEnumerable<ICommandViewModel> RevertSearchCommands { get; }

        void Initialize(System.Func<ISearchPlan, ISearchPlanViewModel> factory);

        void AdjustSearchList(ManageSearchPlanRequest request);

        ISearchPlanViewModel CreateSearch(string searchPlanName, System.Func<ManageSearchPlanRequest, ISearchPlanViewModel> factory);

        /// <summary>
        /// The default for the name parameter lives in this declaration, so calls made through the
        /// interface use it whatever default an implementation declares.
        /// </summary>
        void SaveSearch(ISearchPlanViewModel searchPlan, string searchPlanName = "");

        void SelectSearch(ISearchPlanViewModel searchPlan);

        void Exit(SearchPlanCommitMode commitMode, System.Action searchAction);
    }
}
