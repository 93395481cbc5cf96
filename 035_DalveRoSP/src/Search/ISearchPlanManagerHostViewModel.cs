/*
 * Host dialog holding a title and one search plan manager.
 */
namespace DalveRo.SP.Search
{
    internal interface ISearchPlanManagerHostViewModel
    {
        string DialogTitle { get; }
        ISearchPlanManagerViewModel SearchPlanManagerViewModel { get; }
    }
}
