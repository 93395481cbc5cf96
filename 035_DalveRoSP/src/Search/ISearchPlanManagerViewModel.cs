/*
 * Top-level search dialog contract. It owns an ad-hoc and a saved plan manager, tracks a selected
 * plan and a view mode, and lists combiners and view modes. It names a selected result host with a
 * hint and carries help, host selection, reset, execute and exit commands. StartNewSearch and
 * ShowSearchPlans both take a source object and a ManageSearchPlanRequest.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Message;

namespace DalveRo.SP.Search
{
    internal interface ISearchPlanManagerViewModel : IShutDown
    {
        IAdhocSearchPlanManagerViewModel AdhocSearchPlanManager { get; }
        ISavedSearchPlanManagerViewModel SavedSearchPlanManager { get; }

        bool IsSelected { get; set; }
        bool IsStandalone { get; set; }
        Action CloseBehavior { set; }
        ISearchPlanViewModel SelectedSearch { get; set; }
        IEnumerable<NamedLogicOperator> Combiners { get; }
        IEnumerable<object> ViewModes { get; }
        /// <summary>
        /// Core resolves to DalveRo.SP.Search.Core through the enclosing namespace, which picks
        /// that ViewMode over the dashboard one.
        /// </summary>
        Core.ViewMode ViewMode { get; set; }
        bool ViewModeEnabled { get; }
        string NewSearchPlanName { set; }
        SearchResultHostId SelectedResultHostId { get; }
        string SelectedResultHostIdHint { get; }

        ICommand HelpCommand { get; }
        ICommand SelectSearchResultHostCommand { get; }
        ICommand ResetSearchCommand { get; }
        ICommand ExecuteSearchCommand { get; }
        ICommand ExitSearchCommand { get; }

        void StartNewSearch(object source, ManageSearchPlanRequest request);
        void ShowSearchPlans(object source, ManageSearchPlanRequest request);
    }
}
