/*
 * Start and Reset, with records and lookups of fetched file paths by cache id and of the latest
 * resource ids by resource id.
 */
namespace DalveRo.SP.Common.Service
{
    public interface IOperationGroupService
    {
        void Start();
        void Reset();

        string FindFetchResult(string cacheId);
        void RecordFetchResult(string cacheId, string filepath);

        string FindLatestResourceId(string resourceId);
        void RecordLatestResourceId(string resourceId, string latestResourceId);
    }
}
