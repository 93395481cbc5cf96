/*
 * Drives the search results tree. It builds a root view model from result ids, loads, refreshes,
 * unloads and deletes results one at a time or all together, relays container selection changes,
 * manages search plans and collapses roots.
 */
using System;
using System.Collections.Generic;
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Common.Service
{
    public interface ISearchService
    {
        /// <summary>
        /// viewModelFactory turns each IXViewData into a node view model, and serviceProvider
        /// exposes a search service.
        /// </summary>
        IXContainerViewModel CreateRootViewModel(IEnumerable<ISearchResultId> resultIds,
            Func<IXViewData, IXNodeViewModel> viewModelFactory, ISearchServiceProvider serviceProvider);

        void LoadSearchResult(ISearchResultId resultId, IWorkPackage workPackage);
        void RefreshSearchResult(ISearchResultId resultId,IWorkPackage workPackage);
        /// <summary>
        /// Only the Changing call returns a packet; the Changed overloads return nothing, and one
        /// of them also names the result id.
        /// </summary>
        XContainerSelectionChangePacket NotifyContainerSelectionChanging(IXContainerViewModel container);
        void NotifyContainerSelectionChanged(IXContainerViewModel container);
        void NotifyContainerSelectionChanged(IXContainerViewModel container, ISearchResultId resultId);
        void UnloadSearchResult(ISearchResultId resultId);
        void DeleteSearchResult(ISearchResultId resultId);
        void UnloadAllSearchResults();
        void DeleteAllSearchResults();
        void ManageSearchPlans(object source);
        void CollapseAllRoots(IXNodeViewModel source);
    }
}
