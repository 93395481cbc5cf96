/*
 * Identifies one search result by its web, list and folder, and names its plan and an optional
 * host slot. It is comparable, so a set of results can be sorted.
 */
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Model
{
    public interface ISearchResultId : IXId, System.IComparable<ISearchResultId>, System.IComparable
    {
        string WebRelativeUrl { get; }
        string ListTitle { get; }
        string ListRelativeUrl { get; }
        string FolderRelativeUrl { get; }

        string PlanId { get; }
        string PlanName { get; }
        
        SearchResultHostId HostId { get; }
        bool HasHostId { get; }
        bool MatchByPlanId(string planId);
        ISearchResultId Copy(string planName);
    }
}
