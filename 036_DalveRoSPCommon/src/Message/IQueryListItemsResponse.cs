/*
 * The result of a list-item query: the web's relative URL, the item nodes and the display fields,
 * on top of the shared response contracts.
 */
using System.Collections.Generic;
using DalveRo.Library.Feature;
using DalveRo.Library.Profile;
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Message
{
    public interface IQueryListItemsResponse : IActionResponse, IInitializable, IErrorAware
    {
        string RelativeWebUrl { get; }
        IEnumerable<IXNode> Nodes { get; }
        IEnumerable<IFieldInfo> DisplayFields { get; }
    }
}
