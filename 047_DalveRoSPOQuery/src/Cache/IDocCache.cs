/*
 * Cache contract keyed by CmsId for file paths and version stamps, and keyed by string uid for
 * sessions, objects and removals. Path lookups and single-object lookups may return null, while
 * Objects always returns a non-null sequence.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Query.Cache
{
interface IDocCache
{
	[CanBeNull]
	string EditFilePath([NotNull] CmsId cid);

	[CanBeNull]
	string ViewFilePath([NotNull] CmsId cid);

	[CanBeNull]
	string LatestFilePath([NotNull] CmsId cid);

	int VStamp([NotNull] CmsId cid);

	bool HasEditingFile([NotNull] CmsId cid);

	[CanBeNull]
	ISession FindSession([NotNull] string uid);

	[CanBeNull]
	ICmsObject FindObject([NotNull] string uid);

	[NotNull]
	[ItemNotNull]
	IEnumerable<ICmsObject> Objects([NotNull] [ItemNotNull] IEnumerable<string> uids);

	void Remove([NotNull] [ItemNotNull] IEnumerable<string> uids);

	void RemoveEdit([NotNull] [ItemNotNull] IEnumerable<string> uids);

	void RemoveEditEntry([NotNull] string uid);

	void Remove([NotNull] [ItemNotNull] IEnumerable<ICmsObject> cmsObjs, [NotNull] CmsSite site);

	void UpdateEdit([NotNull] [ItemNotNull] IEnumerable<ICmsData> data);

	/// <summary>
	/// StartBatch and EndBatch take no arguments, so any batching state is held by the
	/// implementation between the two calls.
	/// </summary>
	void StartBatch();

	void EndBatch();
}
}
