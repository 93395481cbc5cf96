/*
 * List fetch request that just hands its node data to FetchListRequestBase.
 */
namespace DalveRo.SP.Data.Message {
	using DalveRo.SP.Common.Message;
	using DalveRo.Library.X;

	internal sealed class FetchListRequest : FetchListRequestBase, IFetchListRequest {
    public FetchListRequest(IXNodeData nodeData) : base(nodeData) { }
	}//class
}//ns
