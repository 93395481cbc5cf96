/*
 * Keeps a per-user local file cache of SharePoint content in step with the session. The
 * constructor subscribes to pub-sub events. Login sets the path converter, initializes the user's
 * cache folder, imports an old cache if needed and loads the manifest into a data manager; logout
 * resets both managers. The file manager owns files on disk and the manifest file, while the data
 * manager tracks cache items, pinning and web URLs. Most mutating calls run inside a FlushContext,
 * which backs up the manifest when created and saves it when disposed. The rename and cache-status
 * handlers use fNixPathConverter, which is only set after LoginCompletedEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.Feature;
using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Data.Cache;
using DalveRo.SP.Data.Cache.Core;
using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Core
{
	internal sealed class SpCacheProvider : ISpCacheProvider, IShutDown
	{
		// inject
		private readonly IL10NService fL10NService;
		private readonly IPubSub fPubSub;

		private readonly ICacheConverter fCacheConverter;
		private readonly ICacheFileManager fFileManager;
		/// <summary>
		/// Not readonly, because each cache load replaces the injected instance with the one read
		/// from the manifest.
		/// </summary>
		private ICacheDataManager		fDataManager;

		// configure
		private Func<string, string>	fNixPathConverter;

		public SpCacheProvider(IL10NService l10NService, IPubSub pubsub, ICacheConverter cacheConverter, ICacheFileManager fileManager, ICacheDataManager dataManager)
		{
			fL10NService		= l10NService;
			fPubSub			= pubsub;
			fCacheConverter	= cacheConverter;
			fFileManager	= fileManager;
			fDataManager	= dataManager;

			// Handlers are live as soon as the provider is constructed, before any login has set
			// fNixPathConverter.
			_SubscribeEvents();
		}

		public string Backup()
		{
			return fFileManager.Backup();
		}

		private void _SubscribeEvents()
		{
			fPubSub.Subscribe<SiteLocationAcquiredEvent>( _OnSiteLocationAcquired );
			fPubSub.Subscribe<LoginCompletedEvent>( _OnLoginCompleted );
			fPubSub.Subscribe<QueryLocationRequestedEvent>( _OnQueryLocationRequested );
			fPubSub.Subscribe<NodeRenameRequestedEvent>( _OnNodeRenameRequested );
			fPubSub.Subscribe<ReloadCacheRequestedEvent>( _OnReloadCacheRequested );
			fPubSub.Subscribe<QueryCacheStatusRequestedEvent>( _OnQueryCacheStatusRequested );
			fPubSub.Subscribe<LogoutRequestedEvent>( _OnLogoutRequested );
		}

		#region IShutDown

		/*
		** IShutDown
		*/
		public bool ShuttingDown { get; private set; }
		
		/// <summary>
		/// After unsubscribing, later events no longer reach the handlers below.
		/// </summary>
		public void ShutDown()
		{
			// ensure no other action is performed after
			fPubSub.UnsubscribeAll();
		}

		#endregion // IShutDown
		#region Event Handler

		/*
		** Event Handler
		*/
		private void _OnSiteLocationAcquired(SiteLocationAcquiredEvent evt)
		{
			fFileManager.Reload();
		}

		private void _OnLoginCompleted(LoginCompletedEvent evt)
		{
			// Binds the path converter to this connection, then sets up the file cache and loads
			// its manifest for the site.
			_Initialize( evt.ConnectionInfo );
			_LoadCache( evt.ConnectionInfo );
		}

		private void _OnQueryLocationRequested(QueryLocationRequestedEvent evt)
		{
			// Select is lazy, so FindWebUrl runs only when the event's consumer enumerates
			// WebLocations, against whichever data manager is current at that moment.
			evt.WebLocations = evt.Paths.Select( FindWebUrl );
		}

		private void _OnNodeRenameRequested(NodeRenameRequestedEvent evt)
		{
			// The server URL is converted to its nix form before the lookup; when the path is not
			// in use, evt.Error is left untouched.
			if( fDataManager.IsPathInUse(fNixPathConverter(evt.NodeServerUrl)) )
			{
				var key		= evt.IsContainer ? NlsKey.FolderNameInUse : NlsKey.FileNameInUse;
				evt.Error	= fL10NService.Emplace( key, evt.NodeServerUrl );
			}
		}

		private void _OnReloadCacheRequested(ReloadCacheRequestedEvent evt)
		{
			// Captured before Reload so the reloaded folder can be compared with it, ignoring
			// case.
			var prevCacheFolderPath = fFileManager.CurrentCacheFolderPath;
			fFileManager.Reload();

			// maintaining cache metadata is expensive, just evict everything
			evt.ShouldSaveAndCloseDocuments = !fFileManager.CurrentCacheFolderPath.MatchIgnoreCase(prevCacheFolderPath);

			// Rebuilds the data manager from the manifest in the possibly new folder.
			_InitializeCacheDataManager( evt.SiteLocation );
		}

		private void _OnQueryCacheStatusRequested(QueryCacheStatusRequestedEvent evt)
		{
			var serverPath		= fNixPathConverter(evt.FolderServerUrl);
			evt.IsFolderInUse	= fDataManager.IsPathInUse( serverPath );
		}

		private void _OnLogoutRequested(LogoutRequestedEvent evt)
		{
			// Both managers are reset, so a later login has to load the cache again.
			fFileManager.Reset();
			fDataManager.Reset();
		}

		#endregion // Event Handler

		// configure
		private void _Initialize(ConnectionInfo connection)
		{
			// Method group bound to this connection instance; later path conversions use this
			// connection's mapping.
			fNixPathConverter = connection.ToNixPath;
		}

		private void _LoadCache(ConnectionInfo connection)
		{
			_InitializeCacheFileManager( connection );

			_InitializeCacheDataManager( connection.SiteLocation );
		}

		private void _InitializeCacheFileManager(ConnectionInfo connection)
		{
			var userName = connection.UserInfo.UserName;
			// The per-user cache must be initialized first, because ShouldImportOldCache and the
			// conversion both act on the current user's cache.
			fFileManager.InitializeCurrentUserCache( userName );

			if( fFileManager.ShouldImportOldCache )
				fCacheConverter.Convert( connection.SiteLocation, fFileManager );
		}

		private void _InitializeCacheDataManager(string siteLocation)
		{
			var manifestFolder = Path.GetDirectoryName( fFileManager.CurrentCacheManifestPath );
			// If the manifest path yields no directory, the method returns early and the current
			// data manager stays in place.
			if( string.IsNullOrEmpty(manifestFolder) ) return;

			// The converters come from the outgoing data manager, so fDataManager must already
			// hold an instance when this runs.
			var converters	= fDataManager.CreateJsonConverters( manifestFolder, siteLocation );
			// Falls back to an empty CacheDataManager when no manifest could be loaded.
			fDataManager	= fFileManager.LoadManifest<CacheDataManager>( converters ) ?? new CacheDataManager();

			// The root web URL is added after every load, including a fresh empty manager.
			fDataManager.AddRootWebUrl( siteLocation );
		}

		#region Cache
	
		/*
		** Cache
		*/
		private void _SaveCache()
		{
			if( fFileManager != null )
				fFileManager.SaveManifest( fDataManager );
		}

		private void _BackupCache()
		{
			if( fFileManager != null )
				fFileManager.BackupManifestFile();
		}

		// batch cache using a context
		private FlushContext _FlushContext
		{
			// Each read creates a new context and backs up the manifest at once, so using(
			// _FlushContext ) wraps one backup and one save around its statement.
			get { return new FlushContext(this); }
		}

		// a context that performs a cache save when the enclosed action has been achieved.
		// note that no failure will occur in case of any downstream IO failure due to lock or same. 
		// these will happen again next write action.
		private class FlushContext : IDisposable
		{
			private readonly SpCacheProvider fCacheProvider;

			public FlushContext(SpCacheProvider cacheProvider)
			{
				fCacheProvider = cacheProvider;
				cacheProvider._BackupCache();
			}

			public void Dispose()
			{
				// Runs from the using block's dispose, so the manifest is saved even when the
				// enclosed action throws.
				fCacheProvider._SaveCache();
			}
		}

		#endregion // Cache

		#region ISpCacheProvider

		/*
		** ISpCacheProvider
		*/

		public void AddItem(string nixPath, SpContent content)
		{
			// SaveToFile returns the full path as Item1 and the relative path as Item2, in the
			// order _CreateCacheItem expects.
			var paths		= fFileManager.SaveToFile( content.Node, content.Data );
			var cacheItem	= _CreateCacheItem( nixPath, content, paths.Item1, paths.Item2 );

			_AddItem( cacheItem );
		}

		public bool HasItem(ICacheId cacheId, OpenMode openMode)
		{
			return _FindItem( cacheId, openMode ) != null;
		}

		public bool HasItem(ICacheId cacheId, IXId xid, OpenMode openMode)
		{
			return _FindItem( cacheId, xid.Key, openMode ) != null;
		}

		public bool CanRecoverFromFilePath(string filepath)
		{
			var cacheItem = fDataManager.FindItemByPath( filepath );
			return cacheItem != null;
		}

		public string QueryCacheFolderPath(OpenMode openMode)
		{
			// Any mode other than Edit maps to the view folder.
			return openMode == OpenMode.Edit ? fFileManager.CurrentEditFolder : fFileManager.CurrentViewFolder;
		}

		public string QueryItemKey(ICacheId cacheId, OpenMode openMode)
		{
			var cacheItem = _FindItem( cacheId, openMode );
			return cacheItem != null ? cacheItem.Key : string.Empty;
		}

		public string QueryFreshItemKey(ICacheId cacheId, OpenMode openMode)
		{
			var cacheItem = _FindFreshItem( cacheId, openMode );
			return cacheItem != null ? cacheItem.Key : string.Empty;
		}

		public string QueryCachedFilePath(ICacheId cacheId, OpenMode openMode)
		{
			// The non-edit lookup uses FindCurrentItemById; _EnsureFilePath then returns an empty
			// string and drops the entry when its file is gone from disk.
			var cacheItem = (openMode == OpenMode.Edit) ? fDataManager.FindCurrentEditItemById(cacheId) : fDataManager.FindCurrentItemById(cacheId) ;
			return _EnsureFilePath( cacheItem );
		}

		public string QueryFreshItemFilePath(ICacheId cacheId, OpenMode openMode)
		{
			var cacheItem = _FindFreshItem( cacheId, openMode );
			return cacheItem != null ? cacheItem.FilePath : string.Empty;
		}

		public VersionData QueryVersionData(ICacheId cacheId, OpenMode openMode)
		{
			// A null id short-circuits to null without querying the data manager.
			if( cacheId == null )
				return null;

			var item = fDataManager.FindCurrentItemById( cacheId );
			return item != null ? item.VersionData : null;
		}

		// based on the EXISTING FILEPATH -> get the entity
		public ICacheId QueryCacheIdFromFilePath(string filepath)
		{
			var cacheItem = fDataManager.FindItemByPath( filepath );
			return cacheItem != null ? cacheItem.CacheId : null;
		}

		public XLockStatus QueryLockStatusFromFilePath(string filepath)
		{
			var cacheItem = fDataManager.FindItemByPath( filepath );
			// Paths unknown to the cache report XLockStatus.None.
			return cacheItem != null ? cacheItem.LockData : XLockStatus.None;
		}

		public void RemoveItem(ICacheId cacheId, OpenMode openMode)
		{
			using( _FlushContext )
				_RemoveItem( cacheId, openMode );
		}

		public void RemoveItems(IEnumerable<ICacheId> cacheIds, OpenMode openMode)
		{
			using( _FlushContext )
				cacheIds.ForEach( cacheId => _RemoveItem(cacheId, openMode) );
		}

		public void RemoveItems(IEnumerable<ISpCacheItemData> dataItems, OpenMode openMode)
		{
			using( _FlushContext )
				dataItems.ForEach( item => _RemoveItem(item, openMode) );
		}

		public void RemoveAll(ICacheId cacheId)
		{
			// Runs as two separate flushes, one for the edit entry and one for the view entry,
			// each with its own backup and save.
			RemoveItem( cacheId, OpenMode.Edit );
			RemoveItem( cacheId, OpenMode.Default );
		}

		public void RemoveAll(OpenMode openMode)
		{
			using( _FlushContext )
			{
				// Modes other than Edit and Default purge nothing, but the manifest is still
				// backed up and saved.
				if( openMode == OpenMode.Edit ) 
				{
					fDataManager.PurgeEditCache();
					fFileManager.PurgeEditCache();
				}
				else if( openMode == OpenMode.Default )
				{
					fDataManager.PurgeViewCache();
					fFileManager.PurgeViewCache();
				}
			}
		}

		public void RemoveAll(string containerPath)
		{
			// The data manager removes the entries under the container and returns their files,
			// which are then deleted from disk.
			var files = fDataManager.RemoveItems( containerPath );
			fFileManager.RemoveFiles( files );
		}

		public void PinViewItems(IEnumerable<ICacheId> cacheIds)
		{
			using( _FlushContext )
				fDataManager.PinViewItems( cacheIds );
		}

		public void UnpinViewItems(IEnumerable<ICacheId> cacheIds)
		{
			using( _FlushContext )
				fDataManager.UnpinViewItems( cacheIds );
		}

		public IEnumerable<ISpCacheItemData> QueryCacheItemsData(OpenMode openMode)
		{
			return openMode == OpenMode.Edit ? fDataManager.EditCacheItemsData : fDataManager.ViewCacheItemsData ;
		}

		private void _AddItem(ICacheItem cacheItem)
		{
			using( _FlushContext )
				_AddItemImpl( cacheItem );
		}

		private void _AddItemImpl(ICacheItem cacheItem)
		{
			if( cacheItem.InEditMode )
			{
				// Backs up the current edit copy for the same id before the new entry is added.
				var filepath = QueryCachedFilePath( cacheItem.CacheId, OpenMode.Edit );
				fFileManager.BackupFile( filepath );

				fDataManager.AddEditItem( cacheItem );
			}
			else
			{
				// Adding a view item returns files to delete, which are removed from disk after
				// the data change.
				var filesToDelete = fDataManager.AddViewItem( cacheItem );
				fFileManager.RemoveFiles( filesToDelete );
			}
		}

		// last ditch effort to force the client to handle the missing file
		private string _EnsureFilePath(ICacheItem cacheItem)
		{
			if( cacheItem == null ) return string.Empty;
			
			var filepath = cacheItem.FilePath;
			// Missing files are detected here, so callers get an empty string instead of a path
			// that is no longer on disk.
			if( File.Exists(filepath) ) return filepath;

			fDataManager.RemoveDanglingItem( cacheItem );
			
			return string.Empty;
		}

		public ICacheItem _FindItem(ICacheId cacheId, OpenMode openMode)
		{
			return openMode == OpenMode.Edit ? fDataManager.FindCurrentEditItemById(cacheId) : fDataManager.FindCurrentViewItemById( cacheId ) ;
		}

		public ICacheItem _FindItem(ICacheId cacheId, string key, OpenMode openMode)
		{
			// The key only narrows view lookups; in Edit mode it is ignored and the lookup is by
			// id alone.
			return openMode == OpenMode.Edit ? fDataManager.FindCurrentEditItemById(cacheId) : fDataManager.FindCurrentViewItemByKey( cacheId, key ) ;
		}

		public ICacheItem _FindFreshItem(ICacheId cacheId, OpenMode openMode)
		{
			var cacheItem = _FindItem( cacheId, openMode );

			// Edit items are always treated as fresh, whereas a view item counts as fresh only
			// when it is pinned.
			if( openMode == OpenMode.Edit )
				return cacheItem;

			return ( cacheItem != null && cacheItem.Pinned ) ? cacheItem : null;
		}

		private void _RemoveItem(ICacheId cacheId, OpenMode openMode)
		{
			if( openMode == OpenMode.Edit )
			{
				var filepath	= fDataManager.RemoveEditItem( cacheId );
				fFileManager.RemoveFile( filepath );
			}
			else
			{
				var filesToDelete = fDataManager.RemoveViewItem( cacheId );
				fFileManager.RemoveFiles( filesToDelete );
			}
		}

		private void _RemoveItem(ISpCacheItemData dataItem, OpenMode openMode)
		{
			if( openMode == OpenMode.Edit )
			{
				var filepath	= fDataManager.RemoveEditItem( dataItem.CacheId );
				fFileManager.RemoveFile( filepath );
			}
			else
			{
				var filesToDelete = fDataManager.RemoveViewItem( dataItem );
				fFileManager.RemoveFiles( filesToDelete );
			}
		}

		private static ICacheItem _CreateCacheItem(string nixPath, SpContent content, string filepath, string relativeFilePath)
		{
			// Direct casts throw InvalidCastException if the content carries another id or node
			// type.
			var id			= (SpId)content.Id;
			var node		= (SpNode)content.Node;
			// The cache id combines the nix path, the content path and the node's DocId.
			var cacheId		= new CacheId( nixPath, content.Path, node.DocId );

			return new CacheItem
			{
				CacheId				= cacheId,
				Key					= id.Key,
				Version				= id.Version,
				VersionMode			= content.VersionMode,
				LockStatus			= node.LockStatus,
				RelativeFilePath	= relativeFilePath,
				FilePath			= filepath,
				RelativeWebUrl		= content.RelativeWebUrl,
			};
		}

		public void AddWebUrls(IEnumerable<string> urls)
		{
			using( _FlushContext )
				fDataManager.AddWebUrls( urls );
		}

		public void AddWebUrl(string url)
		{
			// A single URL is wrapped as a collection so it goes through the same single flush as
			// AddWebUrls.
			this.AddWebUrls( url.AsCollection() );
		}

		public IEnumerable<string> WebUrls 
		{
			get { return fDataManager.WebUrls; }
		}

		public string FindWebUrl(string url)
		{
			return fDataManager.FindWebUrl( url );
		}

		public bool HasWebUrl(string url)
		{
			return fDataManager.HasWebUrl( url );
		}

		public void DeleteWebUrl(string url)
		{
			using( _FlushContext )
				fDataManager.DeleteWebUrl( url );
		}

		#endregion // ISpCacheProvider
	}
}
