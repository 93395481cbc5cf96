/*
 * Looks up list schemes, field sets and content types by site, chronicle id, CmsId or list id. It
 * also resolves a relative web URL. Single lookups may return null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.ContentType;

namespace DalveRo.SPO.Query.Scheme
{
interface ISchemeDepot
{
	[CanBeNull]
	string FindRelativeWebUrl([NotNull] string url, [NotNull] CmsSite site);

	[NotNull]
	[ItemNotNull]
	IEnumerable<ListScheme> FindListSchemes([NotNull] CmsSite site);

	[CanBeNull]
	ListScheme FindListScheme([NotNull] string chronicleId);

	[CanBeNull]
	ListScheme FindListScheme([NotNull] CmsId cid);

	[CanBeNull]
	AllFields FindFields([NotNull] string listId);

	/// <summary>
	/// Unlike listId, contentTypeId carries no NotNull annotation.
	/// </summary>
	[CanBeNull]
	AllFields FindFields([NotNull] string listId, string contentTypeId);

	[NotNull]
	[ItemNotNull]
	IEnumerable<IContentType> FindContentTypes([NotNull] string listId, CmsType type);

	[CanBeNull]
	IContentType FindContentType([NotNull] string listId, string contentTypeId);
}
}
