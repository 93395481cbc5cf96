/*
 * Defines an internal subset of fetch operations shaped like those in ISpDataProvider. Here
 * FetchFile takes IFetchItemRequest and answers with IFetchItemResponse, where the provider has
 * FetchItem.
 */
using System;
using DalveRo.SP.Common.Message;

namespace DalveRo.SP.Data.Internal
{
    internal interface ISpDataService
    {        
        void FetchWeb(IFetchWebRequest request, Action<IFetchContainerResponse> callback);
        void FetchList(IFetchListRequest request, Action<IFetchContainerResponse> callback);
        void FetchFolder(IFetchFolderRequest request, Action<IFetchContainerResponse> callback);
        void FetchFile(IFetchItemRequest request, Action<IFetchItemResponse> callback);
    }
}
