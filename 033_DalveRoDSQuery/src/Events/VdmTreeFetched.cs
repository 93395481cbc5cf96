/*
 * Event payload that carries a Trigger string, the fetched items and a tree of CmsIdNode entries.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Query.Depot;

namespace DalveRo.DS.Query.Events
{
    public sealed class VdmTreeFetched
    {
        public string Trigger { get; set; }
        public IEnumerable<ICmsData> Data { get; set; }
        public CmsIdNode Tree { get; set; }
    }
}
