/*
 * Fetches docbase details for a location and logs into a repository.
 */
namespace DalveRo.DS.Query.Docbase
{
    public interface IDocbaseProvider
    {
        void FetchDocbase(string location);

        void LoginRepository(object data);
    }
}
