/*
 * Query type collecting CMS ids into two lists, current and previous, through a fluent Add.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Queries
{
    public sealed class FetchDocuments
    {
        public FetchDocuments()
        {
            Ids = new Collection<CmsId>();
            PrevIds = new Collection<CmsId>();
        }
        public string Trigger { get; set; }
        public IEnumerable<CmsId> Ids { get; private set; }
        public IEnumerable<CmsId> PrevIds { get; private set; }
        /// <summary>
        /// The flag picks the list, so Add(a).Add(b, false) puts a in Ids and b in PrevIds; the
        /// getters expose both only as sequences.
        /// </summary>
        public FetchDocuments Add(CmsId id, bool current = true)
        {
            if (current)
            {
                (Ids as ICollection<CmsId>).Add(id);
            }
            else
            {
                (PrevIds as ICollection<CmsId>).Add(id);
            }
            return this;
        }
    }
}
