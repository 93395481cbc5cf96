/*
 * Returns the version of a node that is an ISpItem, and null for any other node.
 */
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Core
{
    internal sealed class SpNodeService : ISpNodeService
    {
        public VersionInfo QueryVersion(IXNode node)
        {
            var spItem = node as ISpItem;
            return spItem != null ? spItem.Version : null;
        }
    }
}
