/*
 * Search dialog modes, a separate enum from the dashboard's ViewMode. NewSearch is the default.
 */
namespace DalveRo.SP.Search.Core
{
    internal enum ViewMode
    {
        NewSearch,
        SearchPlans
    }
}
