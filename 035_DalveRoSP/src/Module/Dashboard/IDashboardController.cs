/*
 * Dashboard controller contract that combines node view model loading and a command service. It
 * adds factories for search-history and search-result container view models, an update of the
 * profile name for a list id, and a query that maps node ids to the search result ids to save.
 */
using System;
using System.Collections.Generic;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Dashboard
{
    internal interface IDashboardController: IXNodeViewModelLoadService, ICommandService
    {
        /// <summary>
        /// A settable hook taking an int, assigned once by the owner rather than passed with each
        /// call.
        /// </summary>
        Action<int> NodeListPreCommandAction { get; set; }

        IXContainerViewModel CreateSearchHistoryViewModel(IEnumerable<ISearchResultId> resultIds);

        IXContainerViewModel CreateSearchResultViewModel(IXViewData viewData);

        void UpdateSelectedProfileName(IXId listId, string profileName);

        IEnumerable<ISearchResultId> QuerySearchResultIdsToSave(IEnumerable<IXId> xIds);
    }
}
