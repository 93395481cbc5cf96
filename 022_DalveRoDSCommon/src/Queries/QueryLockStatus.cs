/*
 * Query type holding a lock owner name and a CmsLock value.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Queries
{
    public sealed class QueryLockStatus
    {
        public string LockOwner { get; set; }
        public CmsLock CmsLock { get; set; }
    }
}
