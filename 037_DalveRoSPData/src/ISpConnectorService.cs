/*
 * Defines queries that link local file paths to cache data, and a SharePoint locator to its
 * locking account and resource id. The file-path members mirror the ones on ISpCacheProvider.
 */
using DalveRo.Library.Model;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data
{
    public interface ISpConnectorService
    {
        bool IsInCacheFolder(string filepath);
        bool CanRecoverFromFilePath(string filepath);
        string QueryCachedFilePath(ICacheId cacheId, OpenMode openMode);
        string QueryFilePathFromEditCache(ICacheId cacheId);
        ICacheId QueryCacheIdFromFilePath(string filepath);
        XLockStatus QueryLockStatusFromFilePath(string filepath);
        string QueryLockingAccount(ISpLocator locator);
        string QueryResourceId(ISpLocator locator);
    }
}
