/*
 * Ad-hoc search manager: a read-only selected plan, CreateSearch taking a request and two
 * factories (one from an ISearchPlan, one from the request itself), and CommitSearch. It can be
 * shut down.
 */
using DalveRo.Library.Feature;
using DalveRo.SP.Domain.Search;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Message;

namespace DalveRo.SP.Search
{
    internal interface IAdhocSearchPlanManagerViewModel : IShutDown
    {
        ISearchPlanViewModel SelectedSearch { get; }

        void CreateSearch(ManageSearchPlanRequest request,
                          System.Func<ISearchPlan, ISearchPlanViewModel> factory,
                          System.Func<ManageSearchPlanRequest, ISearchPlanViewModel> factory2);

        void CommitSearch();
    }
}
