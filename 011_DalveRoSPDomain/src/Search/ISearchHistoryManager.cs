/*
 * Contract for the search-result tree: seeding placeholder results, reading view data and display
 * fields, refreshing, unloading or deleting one or all results, and finding nodes by id path.
 */
using System.Collections.Generic;
using DalveRo.Library.Packet;
using DalveRo.Library.Profile;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Search
{
	public interface ISearchHistoryManager
	{
		void Initialize( IEnumerable<ISearchResultId> resultIds );
		XViewDataPacket QuerySearchNodeViewData();
		IXViewData QueryResultNodeViewData( IXId xid );
		XViewDataPacket QuerySearchResultViewData( IXId xid );
		IEnumerable<IFieldInfo> QueryDisplayFields( ISearchResultId resultId );
		IEnumerable<ISearchResultId> QuerySearchResultIdsToSave( IEnumerable<IXId> xIds );
		/// <summary>
		/// Returns whether a result matched the id and was refreshed with the request.
		/// </summary>
		bool RefreshSearchResult( ISearchResultId resultId, IQueryListItemsRequest request );
		void UnloadSearchResult( ISearchResultId resultId );
		void DeleteSearchResult( ISearchResultId resultId );
		void UnloadAllSearchResults();
		void DeleteAllSearchResults();
		IXNode FindNodeByIdPath( IXIdPath xIdPath );
		IEnumerable<IXNode> FindNodesByIdPath( IEnumerable<IXIdPath> xIdPaths );
	}
}
