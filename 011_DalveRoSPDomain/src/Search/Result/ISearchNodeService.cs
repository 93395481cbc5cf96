/*
 * Declares an internal service that queries list items and hands the response to a callback.
 */
using System;
using DalveRo.SP.Common.Message;

namespace DalveRo.SP.Domain.Search.Result
{
    internal interface ISearchNodeService
    {
        void QueryListItems(IQueryListItemsRequest request, Action<IQueryListItemsResponse> callback);
    }
}
