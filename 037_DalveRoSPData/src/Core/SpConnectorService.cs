/*
 * Serves connector queries by delegation and keeps no state beyond the two injected services.
 * File-path, lock and cache-id lookups go to the cache provider. Lock-owner and resource-id
 * queries go to the remoting service. The cache-folder check is a static call on SpName.
 */
using DalveRo.Library.Model;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;

namespace DalveRo.SP.Data.Core
{
	internal sealed class SpConnectorService : ISpConnectorService
	{
		private readonly ISpCacheProvider			fCacheProvider;
		private readonly ISpRemotingService			fRemotingService;

		public SpConnectorService(ISpCacheProvider cacheProvider, ISpRemotingService remotingService)
		{
			fCacheProvider			= cacheProvider;
			fRemotingService		= remotingService;
		}

		public bool IsInCacheFolder(string filepath)
		{
			// Needs neither injected service, so it works even before any cache has been loaded.
			return SpName.IsInCacheFolder( filepath );
		}

		public bool CanRecoverFromFilePath(string filepath)
		{
			return fCacheProvider.CanRecoverFromFilePath( filepath );
		}

		public string QueryCachedFilePath(ICacheId cacheId, OpenMode openMode)
		{
			return fCacheProvider.QueryCachedFilePath( cacheId, openMode );
		}

		public string QueryFilePathFromEditCache(ICacheId cacheId)
		{
			// Uses the fresh-item lookup in Edit mode, which returns any current edit item's path,
			// or an empty string when there is none.
			return fCacheProvider.QueryFreshItemFilePath( cacheId, OpenMode.Edit );
		}

		public ICacheId QueryCacheIdFromFilePath(string filepath)
		{
			return fCacheProvider.QueryCacheIdFromFilePath( filepath );
		}

		public XLockStatus QueryLockStatusFromFilePath(string filepath)
		{
			return fCacheProvider.QueryLockStatusFromFilePath( filepath );
		}

		public string QueryLockingAccount(ISpLocator locator)
		{
			// Server-side queries are answered by the remoting service, not the local cache.
			return fRemotingService.QueryLockingAccount( locator );
		}

		public string QueryResourceId(ISpLocator locator)
		{
			return fRemotingService.QueryResourceId( locator );
		}
	}
}
