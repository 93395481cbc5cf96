/*
 * Dashboard dialog shape: a title, the site pane and the search plan manager pane.
 */
using DalveRo.SP.Module.Dashboard.Site;
using DalveRo.SP.Search;

namespace DalveRo.SP.Module.Dashboard
{
    internal interface IDashboardViewModel
    {
        string DialogTitle { get; }
        ISiteViewModel Site { get; }
        ISearchPlanManagerViewModel Search { get; }
    }
}
