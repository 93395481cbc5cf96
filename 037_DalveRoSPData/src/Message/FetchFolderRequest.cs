/*
 * Folder fetch request that only adds the IFetchFolderRequest marker and passes its node data to
 * FetchListRequestBase.
 */
namespace DalveRo.SP.Data.Message {
	using DalveRo.Library.X;
	using DalveRo.SP.Common.Message;

	internal sealed class FetchFolderRequest : FetchListRequestBase, IFetchFolderRequest, IFetchListRequest {
		public FetchFolderRequest(IXNodeData nodeData) : base(nodeData) { }
	}//class
}//ns
