/*
 * Routes node and resource actions from requests to the data provider by action key, passing a
 * callback that runs when the provider responds. Node and resource callbacks publish an executed
 * event on the pub/sub channel and then let the response publish its own notifications.
 * Recycle-bin callbacks reset restored containers through the site manager and publish bin
 * updates. Refresh requests skip the provider and go straight to the matching node found by the
 * site manager. Keys that match no case are ignored.
 */
using DalveRo.Library;
using DalveRo.Library.Log;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Data;
using DalveRo.SP.Domain.Event;
using DalveRo.SP.Domain.Message;

namespace DalveRo.SP.Domain.Site.Core
{
	internal sealed class SiteOperator : DomainManagerBase, ISiteOperator
	{
		/// <summary>
		/// These four keys are matched in DispatchCommand alongside the ActionKeys members: two go
		/// to CopyDocuments and two to MoveDocuments.
		/// </summary>
		const int CopyDocsKey = 108;
		const int CopyDocsAltKey = 109;
		const int MoveDocsKey = 110;
		const int MoveDocsAltKey = 111;

		readonly ISiteManager fSiteManager;
		readonly ISpDataProvider fDataProvider;

		public SiteOperator( IXLogger logger, IPubSub pubsub,
			ISiteManager siteManager, ISpDataProvider dataProvider )
			:base(logger,pubsub)
		{
			fSiteManager = siteManager;
			fDataProvider = dataProvider;
		}
		//==============================================================================================
		public bool RefreshContainer( IRefreshContainerRequest request )
		{
			// Container and node refreshes share one path, and both report false when no node has
			// the request's head id.
			return _RefreshNode(request);
		}
		public bool RefreshNode( IRefreshNodeRequest request )
		{
			return _RefreshNode(request);
		}
		public void QueryList( IQueryListRequest request )
		{
			// The list response carries no data used here; its arrival only triggers a profile
			// update event.
			fDataProvider.QueryList( request, _HandleQueryListResponse );
		}
		public void DispatchCommand( IExecuteNodeActionRequest request )
		{
			// There is no default case, so an unknown key calls nothing and no response event is
			// published.
			switch(request.ActionKey)
			{
				case ActionKeys.CheckoutDoc:
					fDataProvider.Checkout(request,_HandleExecuteNodeActionResponse );break;
				case ActionKeys.CheckinDoc:
					_CheckinDocument( request );break;
				case ActionKeys.CancelCheckoutDoc:
					_CancelCheckoutDocument( request );break;
				case ActionKeys.PublishDoc:
					fDataProvider.Publish(request,_HandleExecuteNodeActionResponse );break;
				case ActionKeys.UnpublishDoc:
					fDataProvider.Unpublish(request,_HandleExecuteNodeActionResponse );break;
				case ActionKeys.RenameFolder:
					fDataProvider.RenameFolder(request,_HandleExecuteNodeActionResponse );break;
				case ActionKeys.RenameDoc:
					fDataProvider.RenameDocument(request,_HandleExecuteNodeActionResponse );break;
				case ActionKeys.DeleteDoc:
					_DeleteDocument( request );break;
				// Creating a folder and uploading a folder both go to CreateFolder.
				case ActionKeys.CreateFolder:
				case ActionKeys.UploadFolder:
					fDataProvider.CreateFolder(request,_HandleExecuteNodeActionResponse );break;
				case ActionKeys.DeleteFolder:
					_DeleteFolder( request );break;
				case ActionKeys.CreateDoc:
					fDataProvider.CreateDocument(request,_HandleExecuteNodeActionResponse );break;
				case ActionKeys.UploadDoc:
					fDataProvider.UploadDocument(request,_HandleExecuteNodeActionResponse );break;
				// Both keys of each pair are handled the same way.
				case CopyDocsKey:
				case CopyDocsAltKey:
					fDataProvider.CopyDocuments(request,_HandleExecuteNodeActionResponse );break;
				case MoveDocsKey:
				case MoveDocsAltKey:
					fDataProvider.MoveDocuments(request,_HandleExecuteNodeActionResponse );break;
				case ActionKeys.RefreshNode:
					fDataProvider.RefreshNode(request,_HandleExecuteNodeActionResponse);break;
				case ActionKeys.Properties:
					fDataProvider.FetchProperties(request,_HandleExecuteNodeActionResponse);break;
				case ActionKeys.EditProperties:
					fDataProvider.EditProperties(request,_HandleExecuteNodeActionResponse);break;
				case ActionKeys.FetchContent:
					fDataProvider.FetchContent(request,_HandleExecuteNodeActionResponse);break;
                case ActionKeys.CheckoutContent:
                    fDataProvider.CheckoutContent(request, _HandleExecuteNodeActionResponse); break;
                case ActionKeys.FetchResourceId:
					fDataProvider.FetchResourceId(request,_HandleExecuteNodeActionResponse);break;
				case ActionKeys.ImportXml:
					fDataProvider.Import(request,_HandleExecuteNodeActionResponse);break;
				case ActionKeys.ExportXml:
					fDataProvider.ExportContainer(request,_HandleExecuteNodeActionResponse);break;
				case ActionKeys.ExportDocuments:
					fDataProvider.ExportDocuments(request,_HandleExecuteNodeActionResponse);break;
				case ActionKeys.FetchRecycleBin:
					// The node request is wrapped in a FetchRecycleBinRequest before it goes to
					// the provider.
					_FetchRecycleBin( request );break;
				case ActionKeys.RestoreRecycledItems:
					// Restore and delete answer through the recycle-bin handler rather than the
					// node-action handler, so listeners get bin updates instead of node-action
					// events.
					fDataProvider.RestoreRecycledItems(request,_HandleFetchRecycleBinResponse);break;
				case ActionKeys.DeleteRecycledItems:
					fDataProvider.DeleteRecycledItems(request,_HandleFetchRecycleBinResponse);break;
			}
		}
		public void DispatchResourceAction( IExecuteResourceActionRequest request )
		{
			// Only six keys are handled for resources; any other, such as a rename, does nothing
			// here.
			switch(request.ActionKey)
			{
                case ActionKeys.CheckoutContent:
                    fDataProvider.CheckoutContent(request, _HandleExecuteResourceActionResponse); break;
				case ActionKeys.CheckinDoc:
					fDataProvider.Checkin(request,_HandleExecuteResourceActionResponse);break;
				case ActionKeys.CancelCheckoutDoc:
					fDataProvider.CancelCheckout(request,_HandleExecuteResourceActionResponse);break;
				case ActionKeys.FetchContent:
					fDataProvider.FetchContent(request,_HandleExecuteResourceActionResponse);break;
				case ActionKeys.Properties:
					fDataProvider.FetchProperties(request,_HandleExecuteResourceActionResponse);break;
				case ActionKeys.EditProperties:
					fDataProvider.EditProperties(request,_HandleExecuteResourceActionResponse);break;
			}
		}
		//..............................................................................................
		public Common.Model.VersionData QueryVersionData( System.Collections.Generic.IEnumerable<Common.Model.ISpLocator> locators )
		{
			// Unlike the dispatch methods, this call is synchronous and returns the provider's
			// result directly.
			return fDataProvider.QueryVersionData(locators);
		}
	
		//----------------------------------------------------------------------------------------------
		void _HandleExecuteNodeActionResponse( IExecuteNodeActionResponse response )
		{
			// The executed event is published before the response's own notifications.
			_PubSub.Publish( new NodeActionExecutedEvent(response) );
			response.NotifyActionExecuted(_PubSub);
		}
		void _HandleExecuteResourceActionResponse( IExecuteResourceActionResponse response )
		{
			_PubSub.Publish( new ResourceActionExecutedEvent(response) );
			response.NotifyActionExecuted(_PubSub);
		}
		void _HandleQueryListResponse( IQueryListResponse response )
		{
			_PubSub.Publish( new ProfileUpdatedEvent() );
		}
		void _HandleFetchRecycleBinResponse( IFetchRecycleBinResponse response )
		{
			// Only a restore changes the site tree: the containers named by the restored items'
			// directory names are reset, and the affected nodes are announced before the bin
			// update.
			if(response.ActionKey==ActionKeys.RestoreRecycledItems)
			{
				var affectedNodes = 
					fSiteManager.ResetContainersByPath(response.RestoredItemDirNames);
				_PubSub.Publish(new RecycledItemsRestoredEvent(affectedNodes));
			}
			// Every recycle-bin response, including one that failed, ends with this event, which
			// carries the error along with the bin.
			_PubSub.Publish(new RecycleBinUpdatedEvent(response.RecycleBin,response.Error));
		}
		//----------------------------------------------------------------------------------------------
		bool _RefreshNode( Library.X.IXNodeActionPackage package )
		{
			// Returns false without refreshing anything when the site manager finds no node with
			// the package id.
			var node = fSiteManager.FindNodeByHeadId(package.Id);
			if(node!=null) node.Refresh(package);
			return node!=null;
		}
		void _CheckinDocument( IExecuteNodeActionRequest request )
		{
			fDataProvider.Checkin(request,_HandleExecuteNodeActionResponse);
		}
		void _CancelCheckoutDocument( IExecuteNodeActionRequest request )
		{
			fDataProvider.CancelCheckout(request,_HandleExecuteNodeActionResponse);
		}
        void _DeleteDocument(IExecuteNodeActionRequest request)
        {
            fDataProvider.DeleteDocument(request, _HandleExecuteNodeActionResponse);
        }
        void _DeleteFolder(IExecuteNodeActionRequest request)
        {
            fDataProvider.DeleteFolder(request, _HandleExecuteNodeActionResponse);
        }
		void _FetchRecycleBin( IExecuteNodeActionRequest request )
		{
			var req = new FetchRecycleBinRequest(request);
			fDataProvider.FetchRecycleBin(req,_HandleFetchRecycleBinResponse);
		}
	}
}
