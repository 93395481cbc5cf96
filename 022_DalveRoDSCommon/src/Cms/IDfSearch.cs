/*
 * Identifies a search object by its object id and name.
 */
namespace DalveRo.DS.Common.Cms
{
    public interface IDfSearch
    {
        string ObjectId { get; }
        string Name { get; }
    }
}
