/*
 * Cache questions about an object id: inline roots and descendants, chunks, editing and viewing
 * files, and switching the view cache.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Query.Cache
{
    public interface ICacheDepot
    {
        bool HasDescendant(CmsId id);

        bool HasRoot(CmsId id);

        bool IsChunk(CmsId id);

        string EditingFile(CmsId id);

        string ViewingFile(CmsId id);

        void EnableViewCache();

        void DisableViewCache();
    }
}
