/*
 * Wraps a root tree node whose children are search results, and answers queries about them.
 * Initialize numbers the given result ids in order, turns each into a placeholder result node
 * through the result factory and attaches them under the root. Later calls find a child by id and
 * forward view-data, display-field, refresh, unload and delete requests to it. Lookups by a result
 * id first turn it into a node id with ISearchResultIdEx.xIdFrom. The root node and the factory
 * are the only state, and every method works on the root.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Packet;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Domain.Search;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Domain.Search.Result.Meta.Core;
using DalveRo.SP.Domain.Search.Tabular.Node;
using DalveRo.SP.Domain.Search.Tabular.Node.Core;
using DalveRo.Library.Profile;
using DalveRo.SP.Domain.Search.Result.Core;

namespace DalveRo.SP.Domain.Core
{
    internal sealed class SearchHistoryManager : ISearchHistoryManager
    {
        readonly IXNode fSearchRootNode;
        /// <summary>
        /// One factory per manager, used only while Initialize builds placeholder nodes.
        /// </summary>
        readonly SearchResultFactory fSearchResultFactory = new SearchResultFactory();

        public SearchHistoryManager( IXNode rootNode )
        {
            fSearchRootNode = rootNode;
        }
        //===============================================================================================
        //								methods
        //-----------------------------------------------------------------------------------------------
        public void Initialize( IEnumerable<ISearchResultId> resultIds )
        {
            // The metas are put into a list first, so their ordinals are fixed before any node is
            // created.
            _AddPlaceholderResultNodes( _ToSearchResultMetaCollection(resultIds) );
        }
        public XViewDataPacket QuerySearchNodeViewData()
        {
            return fSearchRootNode.QueryViewData();
        }
        public IXViewData QueryResultNodeViewData( IXId xid )
        {
            var node = fSearchRootNode.FindChild(xid);
            // A missing node yields XViewData.Empty rather than null, so callers need no null
            // check.
            return node!=null ? node.QueryViewData() : XViewData.Empty;
        }
        public XViewDataPacket QuerySearchResultViewData( IXId xid )
        {
            // The child is cast to ISearchResultNode, so a child of another node type gives the
            // empty packet just like a missing one.
            var result = fSearchRootNode.FindChild(xid) as ISearchResultNode;
            return result!=null ? result.QueryViewData() : XViewDataPacket.Empty;
        }
        public IEnumerable<IFieldInfo> QueryDisplayFields( ISearchResultId resultId )
        {
            var result = _FindResultNode(resultId);
            // An unknown result id gives an empty array, never null.
            return result!=null ? result.QueryDisplayFields() : new IFieldInfo[0];
        }
        public IEnumerable<ISearchResultId> QuerySearchResultIdsToSave( IEnumerable<IXId> xIds  )
        {
            // The query is deferred, so the children are read when the caller enumerates the
            // result, not when this method returns. Nodes with no attachments are dropped, and so
            // are children that are not result nodes.
            return fSearchRootNode
                .Children(xIds)
                .Where(n => n.AttachedCount>0)
                .Select( n =>
                {
                    var result = n as ISearchResultNode;
                    return result!=null ? result.ResultId : null;
                })
                .Where( r => r!=null);
        }
        public bool RefreshSearchResult( ISearchResultId resultId, IQueryListItemsRequest request )
        {
            var resultNode = _FindResultNode(resultId);
            if(resultNode!=null)resultNode.RefreshData(request);
            // True only when a node was found and asked to refresh; false means the request was
            // not applied.
            return resultNode!=null;
        }
        public void UnloadSearchResult( ISearchResultId resultId )
        {
            var resultNode = _FindResultNode(resultId);
            // Unload and delete on an unknown id do nothing and report nothing.
            if(resultNode!=null)resultNode.Unload();
        }
        public void DeleteSearchResult( ISearchResultId resultId )
        {
            var resultNode = _FindResultNode(resultId);
            if(resultNode!=null)resultNode.Delete();
        }
        public void UnloadAllSearchResults()
        {
            fSearchRootNode.Unload();
        }
        public void DeleteAllSearchResults()
        {
            fSearchRootNode.Delete();
        }
        public  IXNode FindNodeByIdPath( IXIdPath xIdPath )
        {
            return fSearchRootNode.FindDescendentByIdPath(xIdPath);
        }
        public IEnumerable<IXNode> FindNodesByIdPath( IEnumerable<IXIdPath> xIdPaths )
        {
            return fSearchRootNode.FindDescendentsByIdPaths(xIdPaths);
        }

        //----------------------------------------------------------------------------------------------
        void _AddPlaceholderResultNodes( IEnumerable<SearchResultMeta> resultMetas )
        {
            // Factory results that come back null are skipped, so a meta the factory cannot handle
            // leaves no node.
            var results = resultMetas
                .Select(m=>fSearchResultFactory.Create(m)).
                Where(r=>r!=null);
            fSearchRootNode.Attach(results);
        }
        IEnumerable<SearchResultMeta> _ToSearchResultMetaCollection( IEnumerable<ISearchResultId> resultIds )
        {
            var metas = new List<SearchResultMeta>();
            // Pre-increment makes ordinals start at 1: ids A, B and C become metas numbered 1, 2
            // and 3 in enumeration order.
            var i = 0; 
            foreach(var resultId in resultIds)
            {
                metas.Add( 
                    new SearchResultMeta(resultId,++i)
                );
            }
            return metas;
        }
        SearchResultNode _FindResultNode( ISearchResultId resultId )
        {
            // The cast is to the concrete SearchResultNode type, so a child that only implements
            // ISearchResultNode counts as not found here.
            return fSearchRootNode.FindChild(ISearchResultIdEx.xIdFrom(resultId)) as SearchResultNode;
        }
   }
}
