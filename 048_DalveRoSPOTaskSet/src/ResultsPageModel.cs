using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.TaskSet;
using DalveRo.SPO.View.Search;

namespace DalveRo.SPO.TaskSet
{
    /// <summary>
    /// The results page of a task-set actor: hosts the results grid and passes the actor's filter,
    /// sort and summary choices on to it. Summary modes map onto the grid's row-details modes.
    /// </summary>
    internal sealed class ResultsPageModel : BindableBase, IPurgeable
    {
        private IResultsViewModel fResultsView;

        public ResultsPageModel(IResultsViewModel resultsView)
        {
            fResultsView = resultsView;
        }

        public void Purge()
        {
            fResultsView?.Purge();
            this.Nullify();
        }

        public dynamic Nls { get; set; }

        public object ResultsView => fResultsView;

        /// <summary>
        /// A null result (a new search starting) leaves the grid as Reset left it.
        /// </summary>
        public void Load(ISearchResult result, ISession session) => fResultsView.Initialize(result, session);

        public void Reset() => fResultsView.Reset();

        public void Sync(CmsSyncResult syncResult) => fResultsView.Sync(syncResult);

        public void ShowFilters() => fResultsView.IsFilterVisible = true;

        public void HideFilters() => fResultsView.IsFilterVisible = false;

        public void ApplyFilters() => fResultsView.ApplyFilters();

        public void ClearFilters() => fResultsView.ClearFilters();

        public void ClearSort() => fResultsView.ClearSort();

        public void ShowSummary() => fResultsView.SummaryVisibilityMode = (int)ResultsSummaryMode.Anchored;

        public void HideSummary() => fResultsView.SummaryVisibilityMode = (int)ResultsSummaryMode.None;

        public void ShowActiveSummary() => fResultsView.SummaryVisibilityMode = (int)ResultsSummaryMode.Active;
    }
}
