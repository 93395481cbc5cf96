/*
 * Declares an internal search result IXNode with a host id that can be matched against a plan id
 * and updated with a plan name.
 */
using DalveRo.SP.Common.Model;
using DalveRo.Library.X;

namespace DalveRo.SP.Domain.Search.Result
{
    internal interface ISearchResultNode : IXNode
    {
        SearchResultHostId HostId { get; }

        bool MatchByPlanId(string planId);

        ISearchResultId UpdateWithPlanInfo(string planName);
    }
}
