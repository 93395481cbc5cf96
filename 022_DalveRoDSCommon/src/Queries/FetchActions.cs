/*
 * Query type carrying a Trigger string, CMS ids, and InsideVdm and IsBusy flags as settable
 * properties.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Queries
{
    public sealed class FetchActions
    {
        public string Trigger { get; set; }
        public IEnumerable<CmsId> Ids { get; set; }
        public bool InsideVdm { get; set; }
        public bool IsBusy { get; set; }
    }
}
