/*
 * Converts SharePoint client objects (webs, lists, items, folders, files, recycle-bin items,
 * users, fields, content types, views) into domain types. Most overloads are declared non-null.
 * The list-plus-site overload may return null and accepts a null list. The item, folder and file
 * overloads also take the field names to read.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Microsoft.SharePoint.Client;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.RecycleBin;
using DalveRo.SPO.Query.Scheme;
using Field = DalveRo.SPO.Query.Scheme.Field;
using ContentType = DalveRo.SPO.Query.Scheme.ContentType;
using View = DalveRo.SPO.Query.Scheme.View;

namespace DalveRo.SPO.SharePoint
{
interface IFactory
{
	[NotNull]
	ICmsData Create([NotNull] Web web);

	[NotNull]
	[ItemNotNull]
	IEnumerable<ICmsData> Create([NotNull] WebCollection webs);

	[NotNull]
	ICmsData Create([NotNull] List list);

	/// <summary>
	/// This is the only Create that accepts a null list and may return null.
	/// </summary>
	[CanBeNull]
	ICmsData Create([CanBeNull] List list, [NotNull] string siteUrl);

	[NotNull]
	[ItemNotNull]
	IEnumerable<ICmsData> Create([NotNull] ListCollection lists, [NotNull] string siteUrl);

	[NotNull]
	ICmsData Create
	(
		[NotNull] List list, [NotNull] ListItem item, [NotNull] [ItemNotNull] IEnumerable<string> fields
	);

	[NotNull]
	[ItemNotNull]
	IEnumerable<ICmsData> Create
	(
		[NotNull] List list, [NotNull] ListItemCollection items, [NotNull] [ItemNotNull] IEnumerable<string> fields
	);

	[NotNull]
	ICmsData Create
	(
		[NotNull] List list, [NotNull] Folder folder, [NotNull] [ItemNotNull] IEnumerable<string> fields
	);

	[NotNull]
	ICmsData Create
	(
		[NotNull] List list, [NotNull] File file, [NotNull] [ItemNotNull] IEnumerable<string> fields
	);

	[NotNull]
	IRecycledItem Create([NotNull] RecycleBinItem item);

	/// <summary>
	/// CreateSessionData returns an untyped object and CreateSession accepts one, so the first's
	/// result can feed the second.
	/// </summary>
	[NotNull]
	object CreateSessionData([NotNull] ICmsObject cmsObj);

	[NotNull]
	ISession CreateSession([NotNull] object data);

	[NotNull]
	CmsUser Create([NotNull] User user);

	[NotNull]
	Field Create([NotNull] Microsoft.SharePoint.Client.Field spField);

	[NotNull]
	ContentType Create([NotNull] Microsoft.SharePoint.Client.ContentType spContentType);

	[NotNull]
	View Create([NotNull] Microsoft.SharePoint.Client.View spView);

	/// <summary>
	/// Reads a taxonomy column by internal name and returns a non-null sequence of terms.
	/// </summary>
	[NotNull]
	[ItemNotNull]
	IEnumerable<ITaxTerm> GetTaxonomyFieldValue([NotNull] ListItem item, [NotNull] string internalName);

	/// <summary>
	/// Builds a property set from raw field values, which may include null values, plus field
	/// definitions, named lookup values per key, and optional user groups.
	/// </summary>
	[NotNull]
	IPropertySet Create
	(
		[NotNull] [ItemCanBeNull] Dictionary<string, object> fieldValues, [NotNull] AllFields allFields, [NotNull] [ItemNotNull]
		IDictionary<string, IEnumerable<DalveRo.Kit.Models.NamedValue>> lookups, [CanBeNull] UserGroups userGroups
	);
}
}
