/*
 * Builds list item packets for folder fetches, item fetches and node actions, and picks the query
 * XML each packet will use. The fetch factories and the per-node action factory call
 * InitializeFetchInfo with the request's profile name. The single-argument action factory only
 * attaches action info and does not call it.
 */
using System.Linq;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Command;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Data.Model;
using DalveRo.SP.Data.Profile;

namespace DalveRo.SP.Data.Packet
{
//  ----------------------------------------------------------------------------
//  ListItemPacket
//  ----------------------------------------------------------------------------
	internal sealed class ListItemPacket : ListItemPacketBase
	{
		private ListItemPacket(Library.X.IXNodeData data, Library.Feature.IProgressMonitor progressMonitor = null)
			:base(data, progressMonitor)
		{
		}

		public ISearchResultId SearchResultId { get; set; }

		protected override string _QueryXmlCore(IFetchProfileManager profileManager, string profileName)
		{
			// When the action supplies new name tokens, the query is looked up by the first token
			// instead of by the Guid.
			return ActionInfo == null || ActionInfo.NewNameTokens.IsEmpty()
				? profileManager.FindListItemQueryXml(Id, Guid, profileName)
				: profileManager.FindListItemQueryXml(Id, ActionInfo.NewNameTokens.First(), profileName);
		}

//. factory methods

		public static ListItemPacket Create(IFetchFolderRequest request, IFetchProfileManager profileManager)
		{
			var retval = _Create(request.NodeData, request.ProfileName, profileManager);
			// Folder fetches always set UseFolderParent, and item fetches leave it at its default.
			retval.UseFolderParent = true;
			return retval;
		}

		public static ListItemPacket Create(IFetchItemRequest request, IFetchProfileManager profileManager)
		{
			return _Create(request.NodeData, request.ProfileName, profileManager);
		}

		public static ListItemPacket Create(SpNodeData nodeData, IExecuteNodeActionRequest request, IFetchProfileManager profileManager)
		{
			var nodeId = nodeData.Id;
			var retval = new ListItemPacket(nodeData, request.ProgressMonitor)
			{
				ActionInfo = request.ActionInfo,
				HasCacheForEdit = request.HasCacheForEdit(nodeId),
                CacheKeyForEdit = request.CacheKeyForEdit(nodeId),
                HasCacheForView = request.HasCacheForView(nodeId),
				LocalFilePath = request.FindLocalFilePath(nodeId),
				SearchResultId = request.SearchResultId,
                UseFolderParent = _ShouldUserFolderParent(request)};
			// Runs after the initializer, so the action and cache values above are already set
			// when it runs.
			retval.InitializeFetchInfo(profileManager, request.ProfileName);
			return retval;
		}

		public static ListItemPacket Create(IExecuteNodeActionRequest request)
		{
			// Uses only the first node data, which is null when the collection is empty.
			var nodeData = request.NodeDataCollection.Cast<SpNodeData>().FirstOrDefault();
			return new ListItemPacket(nodeData, request.ProgressMonitor) { ActionInfo = request.ActionInfo };
		}

		private static bool _ShouldUserFolderParent(IExecuteNodeActionRequest request)
		{
            // Only action keys 1022 and 1023 turn on UseFolderParent.
            switch (request.ActionKey) {
            case 1022:
            case 1023:
                return true;
            default:
                return false;
            }
		}

		private static ListItemPacket _Create(Library.X.IXNodeData nodeData, string profileName, IFetchProfileManager profileManager)
		{
			var retval = new ListItemPacket(nodeData);
			retval.InitializeFetchInfo(profileManager, profileName);
			return retval;
		}
	}
}
