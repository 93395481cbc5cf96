/*
 * Defines the public SharePoint operations contract, grouped into web, list, folder, node,
 * resource, lookup and version regions. Every operation except QueryVersionData gives its result
 * to a callback parameter instead of returning it. QueryVersionData returns VersionData directly
 * for a set of locators. Node and resource actions each reuse one request and response pair per
 * region, so the request type a caller passes decides between overloads that share a name.
 */
using System;
using System.Collections.Generic;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data
{
    public interface ISpDataProvider
    {
        /////////////////////////////                       
        #region Web
        
        void Login(ILoginRequest request, Action<ILoginResponse> callback);
        /// <summary>
        /// Web, list and folder fetches take different request types but all answer with
        /// IFetchContainerResponse, so one handler can serve all three.
        /// </summary>
        void FetchWeb(IFetchWebRequest request, Action<IFetchContainerResponse> callback);

        #endregion
 
        /////////////////////////////                       
        #region List
        
        void FetchList(IFetchListRequest request, Action<IFetchContainerResponse> callback);

        #endregion
        
        /////////////////////////////                       
        #region Folder
        
        void FetchFolder(IFetchFolderRequest request, Action<IFetchContainerResponse> callback);
        /// <summary>
        /// FetchItem has its own response type, IFetchItemResponse, unlike the container fetches
        /// above.
        /// </summary>
        void FetchItem(IFetchItemRequest request, Action<IFetchItemResponse> callback);

        #endregion
        
        /////////////////////////////                       
        #region Node

        void RefreshNode(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        /// <summary>
        /// From here to the recycle bin, every node action takes IExecuteNodeActionRequest, so the
        /// request alone does not show which action it is for; the method called decides that.
        /// </summary>
        void Checkout(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        void Checkin(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        void CancelCheckout(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        
        void Publish(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        void Unpublish(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);

        void RenameDocument(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        void DeleteDocument(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);

        /// <summary>
        /// CheckoutContent and FetchContent here take a node request, while the overloads with the
        /// same names in the Resource region take IExecuteResourceActionRequest.
        /// </summary>
        void CheckoutContent(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        void FetchContent(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        void FetchResourceId(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);

        void RenameFolder(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        void CreateFolder(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        void DeleteFolder(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);

        void CreateDocument(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);

        void UploadDocument(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        void Import(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        
        /// <summary>
        /// Export is split into a container form and a documents form, and both use the shared node
        /// request and response.
        /// </summary>
        void ExportContainer(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        void ExportDocuments(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        
        void FetchProperties(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        void EditProperties(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        
        void CopyDocuments(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        void MoveDocuments(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback);
        
        /// <summary>
        /// FetchRecycleBin has its own request type, while restore and delete below reuse the node
        /// action request yet answer with IFetchRecycleBinResponse.
        /// </summary>
        void FetchRecycleBin(IFetchRecycleBinRequest request, Action<IFetchRecycleBinResponse> callback);
        void RestoreRecycledItems(IExecuteNodeActionRequest request, Action<IFetchRecycleBinResponse> callback);
        void DeleteRecycledItems(IExecuteNodeActionRequest request, Action<IFetchRecycleBinResponse> callback);
        
        #endregion

        /////////////////////////////                       
        #region Resource

        void CheckoutContent(IExecuteResourceActionRequest request, Action<IExecuteResourceActionResponse> callback);
        /// <summary>
        /// These resource overloads mirror CheckoutContent, Checkin, CancelCheckout, FetchContent,
        /// FetchProperties and EditProperties from the Node region, and the compiler picks them by
        /// the IExecuteResourceActionRequest argument type.
        /// </summary>
        void Checkin(IExecuteResourceActionRequest request, Action<IExecuteResourceActionResponse> callback);
        void CancelCheckout(IExecuteResourceActionRequest request, Action<IExecuteResourceActionResponse> callback);

        void FetchContent(IExecuteResourceActionRequest request, Action<IExecuteResourceActionResponse> callback);

        void FetchProperties(IExecuteResourceActionRequest request, Action<IExecuteResourceActionResponse> callback);
        void EditProperties(IExecuteResourceActionRequest request, Action<IExecuteResourceActionResponse> callback);

        #endregion

        /////////////////////////////                       
        #region Lookup

        void QueryList(IQueryListRequest request, Action<IQueryListResponse> callback);
        /// <summary>
        /// Each lookup query pairs its own request and response types, with lists and list items
        /// kept separate.
        /// </summary>
        void QueryListItems(IQueryListItemsRequest request, Action<IQueryListItemsResponse> callback);

        #endregion

        /////////////////////////////                       
        #region Version
                
        VersionData QueryVersionData(IEnumerable<ISpLocator> locators);
       
        #endregion
    }
}
