/*
 * Holds the outcome of a list-item query as plain data: the relative web URL, the returned nodes
 * and the display fields, each set only within the assembly.
 */
using System.Collections.Generic;

using DalveRo.Library.Profile;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;

namespace DalveRo.SP.Domain.Message
{
    internal sealed class QueryListItemsSkippedResponse : ActionResponse, IQueryListItemsResponse
    {
        public string RelativeWebUrl { get; internal set; }

        public IEnumerable<IXNode> Nodes { get; internal set; }

        public IEnumerable<IFieldInfo> DisplayFields { get; internal set; }
    }
}
