/*
 * Query type naming a folder by CMS id, with a Trigger and an IsForced flag.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Queries
{
    public sealed class FetchFolder
    {
        public string Trigger { get; set; }
        public CmsId FolderId { get; set; }
        public bool IsForced { get; set; }
    }
}
