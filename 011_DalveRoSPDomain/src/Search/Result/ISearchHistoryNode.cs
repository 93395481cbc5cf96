/*
 * Declares an internal IXNode that is seeded with search result nodes and reports the affected ids
 * or view data when results are replaced, removed or updated.
 */
using System;
using System.Collections.Generic;
using DalveRo.Library.Model;
using DalveRo.Library.X;

namespace DalveRo.SP.Domain.Search.Result
{
    internal interface ISearchHistoryNode : IXNode
    {
        void Initialize(IEnumerable<ISearchResultNode> resultNodes);

        IEnumerable<IXId> ReplaceResultByHostId(ISearchResultNode resultNode);

        IEnumerable<IXId> Remove(IEnumerable<string> planIds);

        IEnumerable<Tuple<IXId, IXViewData>> Update(IEnumerable<KeyValue> updateInfo);
    }
}
