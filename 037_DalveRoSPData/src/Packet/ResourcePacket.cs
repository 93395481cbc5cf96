/*
 * Carries the state of one locator during a resource action: action info, cache and local-file
 * flags, the web URL and optional progress reporting. Create fills it from the request and the
 * cache provider. UpdateRelativeWebUrl records later changes to the web URL.
 */
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Packet
{
//  ----------------------------------------------------------------------------
//  ResourcePacket
//  ----------------------------------------------------------------------------
	internal sealed class ResourcePacket
	{
		private readonly ISpLocator fLocator;
		private readonly IProgressMonitor fProgressMonitor;

		public ResourcePacket(ISpLocator locator, IProgressMonitor progressMonitor = null)
		{
			fLocator = locator;
			fProgressMonitor = progressMonitor;
		}

//. properties

		public int ActionKey { get; set; }
		public SpActionInfo ActionInfo { get; set; }

		/// <summary>
		/// Set only by UpdateRelativeWebUrl and never cleared, so the initial value from Create
		/// does not count as an update.
		/// </summary>
		public bool RelativeWebUrlUpdated { get; private set; }
		public string RelativeWebUrl { get; private set; }

		public ISpLocator Locator { get { return fLocator; } }
		public string Name { get { return fLocator.Name; } }

		public bool HasCacheForEdit { get; set; }
		public string CacheKeyForView { get; set; }
		/// <summary>
		/// Derived from the view cache key being non-empty, while HasCacheForEdit is set
		/// independently.
		/// </summary>
		public bool HasCacheForView { get { return !string.IsNullOrEmpty(CacheKeyForView); } }
		public bool HasLocalFilePath { get { return !string.IsNullOrEmpty(LocalFilePath); } }
		public string LocalFilePath { get; set; }

//. API for updating

		public void UpdateRelativeWebUrl(string relativeWebUrl)
		{
			// Only a different value sets the flag; updating "a" to "a" leaves it unchanged.
			if (RelativeWebUrl != relativeWebUrl) {
				RelativeWebUrl = relativeWebUrl;
				RelativeWebUrlUpdated = true;
			}
		}

		public void NotifyProgress(string message)
		{
			// Progress is optional, and messages are dropped when no monitor was given.
			if (fProgressMonitor != null) {
				fProgressMonitor.Notify(message);
			}
		}

//. factory methods

		public static ResourcePacket Create(ISpLocator locator, IExecuteResourceActionRequest request, ISpCacheProvider cacheProvider)
		{
			// ActionKey is not set here and keeps its default of zero until a caller assigns it.
			return new ResourcePacket(locator, request.ProgressMonitor)
			{
				ActionInfo = request.ActionInfo,
				RelativeWebUrl = cacheProvider.FindWebUrl(locator.AbsolutePath),				
				HasCacheForEdit = request.HasCacheForEdit(locator),
				CacheKeyForView = request.GetCacheKeyForView(locator),
				LocalFilePath = request.FindLocalFilePath(locator)
			};
		}
	}
}
