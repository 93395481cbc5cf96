/*
 * Resolves sessions, entry data, sites and CMS objects by entry id, session, site or object id.
 * Lock state and session user are set through its two mutators. Single lookups may return null,
 * while the batch and child lookups return non-null sequences.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Query.Depot
{
interface IObjectDepot
{
	[CanBeNull]
	ISession FindSession([NotNull] string entryId);

	[CanBeNull]
	ISession FindSession([NotNull] ISession session);

	[CanBeNull]
	ISession FindSession([NotNull] CmsSite site);

	void UpdateSession([NotNull] ISession session, [NotNull] CmsUser user);

	[CanBeNull]
	object FindEntryData([NotNull] string entryId);

	[CanBeNull]
	CmsSite FindSite([NotNull] string entryId);

	[CanBeNull]
	string FindEntryId([NotNull] CmsSite site);

	/// <summary>
	/// Two single-object lookups exist, one taking a string id and one a CmsId; both may return
	/// null.
	/// </summary>
	[CanBeNull]
	ICmsObject Find([NotNull] string chronicalId);

	[CanBeNull]
	ICmsObject Find([NotNull] CmsId cid);

	[NotNull]
	[ItemNotNull]
	IEnumerable<ICmsObject> Find([NotNull] [ItemNotNull] IEnumerable<CmsId> cids);

	[NotNull]
	[ItemNotNull]
	IEnumerable<ICmsObject> FindChildren([NotNull] CmsId cid);

	void SetLock([NotNull] ICmsObject obj, [NotNull] CmsUser user);
}
}
