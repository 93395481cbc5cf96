/*
 * Looks up the version scheme of a list by its list id.
 */
using DalveRo.Kit.Cms;

namespace DalveRo.SPO.Domain.Scheme
{
    public interface IListSchemeDepot
    {
        CmsVersionScheme FindVersionScheme(string listId);
    }
}
