/*
 * Query type naming a Vdm by CMS id, with Trigger, IsCurrent and IsForced settings.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Queries
{
    public sealed class FetchVdm
    {
        public string Trigger { get; set; }
        public CmsId VdmId { get; set; }
        public bool IsCurrent { get; set; }
        public bool IsForced { get; set; }
    }
}
