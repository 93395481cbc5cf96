/*
 * Looks up CMS objects by id, singly or in bulk alongside a sequence of flags, plus children and
 * cabinets.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Query.Depot
{
    public interface IObjectDepot
    {
        ICmsObject Find(CmsId id, bool current = true);

        IEnumerable<ICmsObject> Find(IEnumerable<CmsId> ids, IEnumerable<bool> currColl);

        IEnumerable<ICmsObject> FindChildren(CmsId id);

        void QueryCabinets();
    }
}
