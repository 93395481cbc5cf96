/*
 * Query type holding a file path, object id, editing flag, CmsLock and descendant flag, all
 * settable.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Queries
{
    public sealed class FindObjectInfo
    {
        public string FilePath { get; set; }
        public string ObjectId { get; set; }
        public bool IsEditing { get; set; }
        public CmsLock Lock { get; set; }
        public bool HasDescendant { get; set; }
    }
}
