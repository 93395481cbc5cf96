/*
 * Request contract for running an action on nodes. It carries the action key and info, a progress
 * monitor, target ids and node data, the profile and the parent path. It also offers hooks that
 * gather edit-cache, view-cache and check-in details per id, and lookups for cache keys and local
 * file paths.
 */
using System;
using System.Collections.Generic;

using DalveRo.Library.Feature;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Message
{
    public interface IExecuteNodeActionRequest
    {
		int ActionKey { get; set; }

		SpActionInfo ActionInfo { get; set; }

		IProgressMonitor ProgressMonitor { get; set; }

		IEnumerable<IXId> IdCollection { get; set; }

		IEnumerable<IXNodeData> NodeDataCollection { get; set; }

		string ProfileName { get; set; }

		IXIdPath ParentIdPath { get; set; }

		ISearchResultId SearchResultId { get; }

		void CollectInfoFromEditCache(Func<IXId, string> collector);

		void CollectInfoFromViewCache(Predicate<IXId> filter);

        void CollectCheckinInfo(Func<IXId, string> collector);

        bool HasCacheForEdit(IXId xid);

		string CacheKeyForEdit(IXId xid);

        bool HasCacheForView(IXId xid);

        string FindLocalFilePath(IXId xid);

		T GetValue<T>(string name);
	}
}
