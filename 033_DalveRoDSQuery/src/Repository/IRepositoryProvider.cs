/*
 * Fetches the properties of one object id, for the current version or not.
 */
namespace DalveRo.DS.Query.Repository
{
    public interface IRepositoryProvider
    {
        void FetchProperties(string oid, bool current);
    }
}
