using System.Collections.Generic;
using System.Linq;

namespace DalveRo.Library.X
{
    public static class XIdExtensions
    {
        /// <summary>
        /// True when any of the ids has the same head id.
        /// </summary>
        public static bool MatchByHeadIds(this IXId xid, IEnumerable<IXId> xIds)
        {
            return xIds.Any(xid.MatchByHeadId);
        }
    }
}
