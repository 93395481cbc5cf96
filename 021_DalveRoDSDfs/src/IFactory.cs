/*
 * Declares a configurable source of repository access: the repository name and property-name
 * lists, the service endpoints, builders for object identities and identity sets, query and search
 * expression builders, and property, content and relationship profiles plus property sets built
 * from key objects.
 */
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Services.Core;
using Renrilio.Garredex.FS.Services.Core.Vdm;
using Renrilio.Garredex.FS.Services.Search;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit.Models;
using System.Collections.Generic;

namespace DalveRo.DS.Dfs
{
  public interface IFactory
  {
    /// <summary>
    /// Takes configuration as an untyped object and returns an IFactory, so a caller can chain it
    /// with the members below; the signature does not fix what type idData must be.
    /// </summary>
    IFactory Configure(object idData);
    string RepositoryName { get; }

    List<string> IdPropNames { get; }
    List<string> FolderPropNames { get; }
    List<string> DocumentPropNames { get; }

    IRepositoryInquiryService RepositoryService(string location);
    IObjectService ObjectService { get; }
    IVersionControlService VersionControlService { get; }
    IVirtualDocumentService VirtualDocumentService { get; }
    IQueryService QueryService { get; }
    IQueryStoreService QueryStoreService { get; }
    ISearchService SearchService { get; }
    ISchemaService SchemaService { get; }

    ObjectIdentity CreateId();
    ObjectIdentity CreateId(string oid);
    ObjectIdentity CreateIdFromPath(string path);
    ObjectIdentitySet CreateIdSet(CmsId cmsId);
    /// <summary>
    /// Named apart from the CreateIdSet(string path) overload because C# cannot overload two
    /// methods on one string parameter, so callers must choose between identifier and path
    /// explicitly.
    /// </summary>
    ObjectIdentitySet CreateIdSetFromId(string oid);
    ObjectIdentitySet CreateIdSet(string path);
    ObjectIdentitySet CreateIdSet(IEnumerable<CmsId> cmsIds);
    ObjectIdentitySet CreateIdSet(IEnumerable<string> oIds);

    StructuredQuery CreateStructuredQuery();
    IEnumerable<RepositoryScope> CreateRepositoryScopes(string where = "");
    ExpressionSet CreateFullTextExprSet(string text);
    ExpressionSet CreateObjectNameExprSet(string text);
    ExpressionSet CreateSearchExprSet(string text, IEnumerable<ConditionPackage> conditions);

    PropertyProfile PropertyAllProfile { get; }
    PropertyProfile PropertyIdProfile { get; }
    PropertyProfile PropertyProfile { get; }
    ContentProfile ContentProfile { get; }
    RelationshipProfile RelationshipProfile { get; }
    PropertySet CreatePropertySet(IEnumerable<KeyObject> kos);
  }
}
