using System;
using System.Collections.Generic;

using DalveRo.Library.Transfer;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data.Packet;

namespace DalveRo.SP.Data.Internal
{
    /// <summary>
    /// SP (site) proxy interface.
    /// </summary>
    internal interface ISpProxy
    {
        /// <summary>
        /// Convert the URL to absolute one.
        /// </summary>
        /// <param name="relativeUrl">Relative URL</param>
        /// <returns></returns>
        string ToAbsoluteUrl(string relativeUrl);

        /// <summary>
        /// Convert the URL to nix path.
        /// </summary>
        /// <param name="url">URL</param>
        /// <returns></returns>
        string ToNixPath(string url);



        /// <summary>
        /// Fetch the SP root web, will connect the corresponding SP site.
        /// </summary>
        /// <param name="connectionInfo">Connection information</param>
        /// <returns></returns>
        IXNode FetchRootWeb(ConnectionInfo connectionInfo);

        /// <summary>
        /// Fetch child webs under the root web of the SP site being connected.
        /// </summary>
        /// <param name="connectionInfo">Connection information</param>
        /// <returns></returns>
        IEnumerable<IXNode> FetchRootChildWebs(ConnectionInfo connectionInfo);

        /// <summary>
        /// Fetch lists under the root web of the SP site being connected.
        /// </summary>
        /// <param name="connectionInfo">Connection information</param>
        /// <returns></returns>
        IEnumerable<IXNode> FetchLists(ConnectionInfo connectionInfo);


        /// <summary>
        /// Fetch child webs under the SP web.
        /// </summary>
        /// <param name="webId">Web ID</param>
        /// <returns></returns>
        IEnumerable<IXNode> FetchChildWebs(Guid webId);

        /// <summary>
        /// Fetch lists under the SP web.
        /// </summary>
        /// <param name="webId">Web ID</param>
        /// <returns></returns>
        IEnumerable<IXNode> FetchLists(Guid webId);

        /// <summary>
        /// Fetch SP (list) items.
        /// </summary>
        /// <param name="packet">Collection packet</param>
        /// <returns></returns>
        IEnumerable<IXNode> FetchListItems(ListItemCollectionPacket packet);

        /// <summary>
        /// Fetch SP (list) items.
        /// </summary>
        /// <param name="packet">Collection packet</param>
        /// <returns></returns>
        IEnumerable<IXNode> FetchListItems(QueryListItemsPacket packet);

        /// <summary>
        /// Fetch the SP web.
        /// </summary>
        /// <param name="webId">Web ID</param>
        /// <returns></returns>
        IXNode FetchWeb(Guid webId);

        /// <summary>
        /// Fetch the SP list.
        /// </summary>
        /// <param name="webId">Web ID</param>
        /// <param name="listId">List ID</param>
        /// <returns></returns>
        IXNode FetchList(Guid webId, Guid listId);

        /// <summary>
        /// Fetch the SP list.
        /// </summary>
        /// <param name="listRelativeUrl">Relative URL of SP list</param>
        /// <returns></returns>
        IXNode FetchList(string listRelativeUrl);


        /// <summary>
        /// Fetch the SP (list) item.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        IXNode FetchListItem(ListItemPacket packet);
        

        /// <summary>
        /// Refresh the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult RefreshDocument(ListItemPacket packet);

        /// <summary>
        /// Check out the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult Checkout(ListItemPacket packet);

        /// <summary>
        /// Check in the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult Checkin(ListItemPacket packet);

        /// <summary>
        /// Cancel check out for the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult CancelCheckout(ListItemPacket packet);

        /// <summary>
        /// Publish the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult Publish(ListItemPacket packet);

        /// <summary>
        /// Unpublish the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult Unpublish(ListItemPacket packet);


        /// <summary>
        /// Rename the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult RenameDocument(ListItemPacket packet);

        /// <summary>
        /// Move the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult MoveDocument(ListItemPacket packet);

        /// <summary>
        /// Copy the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult CopyDocument(ListItemPacket packet);

        /// <summary>
        /// Delete the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult DeleteDocument(ListItemPacket packet);

        /// <summary>
        /// Create a new empty document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult CreateDocument(ListItemPacket packet);

        /// <summary>
        /// Upload a document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult UploadDocument(ListItemPacket packet);

        /// <summary>
        /// Fetch the properties of the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult FetchProperties(ListItemPacket packet);

        /// <summary>
        /// Edit the properties of the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult EditProperties(ListItemPacket packet);

        /// <summary>
        /// Check out the content of the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult CheckoutContent(ListItemPacket packet);

        /// <summary>
        /// Check in the content of the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult CheckinContent(ListItemPacket packet);

        /// <summary>
        /// Fetch the content of the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult FetchContent(ListItemPacket packet);


        /// <summary>
        /// Create a folder.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult CreateFolder(ListItemPacket packet);

        /// <summary>
        /// Rename the folder.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult RenameFolder(ListItemPacket packet);

        /// <summary>
        /// Delete the folder.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult DeleteFolder(ListItemPacket packet);


        /// <summary>
        /// Import from the transfer.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <param name="info">Transfer info</param>
        /// <returns></returns>
        SpNodeResult Import(ListItemPacket packet, ITransferInfo info);

        /// <summary>
        /// Export the folder, not the library.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult ExportContainer(ListItemPacket packet);

        /// <summary>
        /// Export the SP document.
        /// </summary>
        /// <param name="packet">Item packet</param>
        /// <returns></returns>
        SpNodeResult ExportDocument(ListItemPacket packet);


        /// <summary>
        /// Check out the rendering resource.
        /// </summary>
        /// <param name="packet">Resource packet</param>
        /// <returns></returns>
        SpNodeResult CheckoutResource(ResourcePacket packet);

        /// <summary>
        /// Check in the rendering resource.
        /// </summary>
        /// <param name="packet">Resource packet</param>
        /// <returns></returns>
        SpNodeResult CheckinResource(ResourcePacket packet);

        /// <summary>
        /// Cancel check out for the rendering resource.
        /// </summary>
        /// <param name="packet">Resource packet</param>
        /// <returns></returns>
        SpNodeResult CancelCheckoutResource(ResourcePacket packet);

        /// <summary>
        /// Fetch the content of the rendering resource.
        /// </summary>
        /// <param name="packet">Resource packet</param>
        /// <returns></returns>
        SpNodeResult FetchResource(ResourcePacket packet);

        /// <summary>
        /// Fetch the properties of the rendering resource.
        /// </summary>
        /// <param name="packet">Resource packet</param>
        /// <returns></returns>
        SpNodeResult FetchProperties(ResourcePacket packet);

        /// <summary>
        /// Edit the properties of the rendering resource.
        /// </summary>
        /// <param name="packet">Resource packet</param>
        /// <returns></returns>
        SpNodeResult EditProperties(ResourcePacket packet);


        /// <summary>
        /// Query the name of account who locks the locator.
        /// </summary>
        /// <param name="locator">SP locator</param>
        /// <param name="relativeWebUrl">Relative URL of SP web</param>
        /// <returns></returns>
        Tuple<string, string> QueryLockingAccount(ISpLocator locator, string relativeWebUrl);

        /// <summary>
        /// Query the ID of the rendering resource.
        /// </summary>
        /// <param name="locator">SP locator</param>
        /// <param name="relativeWebUrl">Relative URL of SP web</param>
        /// <returns></returns>
        Tuple<string, string> QueryResourceId(ISpLocator locator, string relativeWebUrl);


        /// <summary>
        /// Fetch the SharePoint recycled items.
        /// </summary>
        /// <param name="relativeWebUrl">Relative URL of SP web</param>
        /// <returns></returns>
        SpRecycleBinResult FetchRecycleBin(string relativeWebUrl);

        /// <summary>
        /// Restore the SharePoint recycled items.
        /// </summary>
        /// <param name="packet">Recycle bin packet</param>
        /// <returns></returns>
        SpRecycleBinResult RestoreRecycledItems(RecycleBinActionPacket packet);

        /// <summary>
        /// Delete the SharePoint recycled items.
        /// </summary>
        /// <param name="packet">Recycle bin packet</param>
        /// <returns></returns>
        SpRecycleBinResult DeleteRecycledItems(RecycleBinActionPacket packet);
    }
}
