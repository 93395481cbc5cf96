/*
 * Builds DQL passthrough queries from template files in a folder and turns returned DataObjects
 * into CmsData, CmsUser and CmsId values. Each query text is a template read from disk and filled
 * by string.Format, usually with a comma-separated property list followed by an id or an escaped
 * value. The property lists come from text files holding one name per line. Configure must set the
 * repository before queries are made, because every query is tied to it. Result limits for
 * QueryExecution arrive through a ConnectorConfigured event on the shared IPubSub.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Services.Core;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Query.Cache;
using DalveRo.DS.Query.Depot;
using DalveRo.DS.Query.User;

using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using CmsId = DalveRo.DS.Common.Cms.CmsId;
using ICmsData = DalveRo.DS.Common.Cms.ICmsData;
using ICmsDataFactory = DalveRo.DS.Common.Cms.ICmsDataFactory;
using ICmsUser = DalveRo.DS.Common.Cms.ICmsUser;

namespace DalveRo.DS.Query
{
  internal sealed class Dql : IDisposable, ICmsDataFactory
  {
    /// <summary>
    /// Subscribing here means the result limits stay 0 until a ConnectorConfigured event arrives.
    /// </summary>
    public Dql(IPubSub pubsub,
               string dqlPath)
    {
      fPubSub = pubsub;
      fPath = dqlPath;
      _Subscribe();
    }

    //
    // IDisposable
    //

    public void Dispose()
    {
      if (fPubSub != null)
      {
        fPubSub.Purge();
        fPubSub = null;
      }
    }

    /// <summary>
    /// Templates are read from disk on every access, so edits to the files take effect on the next
    /// query.
    /// </summary>
    private string _User
    {
      get { return _Read("user.dql"); }
    }

    private string _FolderType
    {
      get { return _Read("fdr_type.dql"); }
    }

    private string _DocType
    {
      get { return _Read("doc_type.dql"); }
    }

    private string _DocFormat(string type)
    {
      return string.Format(_Read("doc_format.dql"), type);
    }

    private string _DocTemplate
    {
      get { return _Read("doc_template.dql"); }
    }

    private string _XmlConfig
    {
      get { return _Read("dm_xml_config.dql"); }
    }

    private string _TypeInfo(string type)
    {
      return string.Format(_Read("dm_type.dql"), type);
    }

    private string _Cabinets
    {
      get
      {
        string which = _CreatePropsString("fdr_props.txt");
        return string.Format(_Read("cabinets.dql"),
                              which);
      }
    }

    private string _Documents(string folderId)
    {
      string props = _CreatePropsString("doc_props.txt");
      return string.Format(_Read("documents.dql"),
                            props, folderId);
    }

    private string _VdmNodes(string vdmId)
    {
      string props = _CreatePropsString("doc_props.txt");
      return string.Format(_Read("vdm.dql"),
                            props, vdmId);
    }

    private string _VdmTree(string vdmId)
    {
      string props = _CreatePropsString("doc_props.txt");
      return string.Format(_Read("vdm_tree.dql"),
                            props, vdmId);
    }

    /// <summary>
    /// Reuses the vdm_tree.dql template, but fills it with just the chronicle id, object id and
    /// lock owner instead of the full document property list.
    /// </summary>
    private string _VdmLock(string vdmId)
    {
      string props = "i_chronicle_id, r_object_id, r_lock_owner";
      return string.Format(_Read("vdm_tree.dql"),
                            props, vdmId);
    }

    private string _Folders(string folderId)
    {
      string props = _CreatePropsString("fdr_props.txt");
      return string.Format(_Read("folders.dql"),
                            props, folderId);
    }

    private string _Folder(string folderPath)
    {
      string props = _CreatePropsString("fdr_props.txt");
      return string.Format(_Read("folder.dql"),
                            props,
                            _Escape(folderPath));
    }

    private IEnumerable<string> _CurrentDocument(IEnumerable<string> chronicleIds)
    {
      return _Document(chronicleIds, "document.dql");
    }

    private IEnumerable<string> _FixedVersionDocument(IEnumerable<string> chronicleIds)
    {
      return _Document(chronicleIds, "document_fixed.dql");
    }

    /// <summary>
    /// This is a lazy iterator: the template and property list are read when enumeration starts.
    /// Ids are split into groups of at most 100, and each id is escaped and quoted, giving one
    /// query per group. For example, 250 ids give three queries of 100, 100 and 50 ids, each
    /// written as 'a','b',... An empty input yields no query.
    /// </summary>
    private IEnumerable<string> _Document(IEnumerable<string> objIds, string dqlName)
    {
      string props = _CreatePropsString("doc_props.txt");
      string tmpl = _Read(dqlName);

      IEnumerable<IEnumerable<string>> chunks = objIds.Chunk(100);
      foreach (IEnumerable<string> c in chunks)
      {
        string chIds = string.Join(",", c.Select(id => "'" + _Escape(id) + "'"));
        yield return string.Format(tmpl, props, chIds);
      }
    }

    private IEnumerable<string> _UserPropNames
    {
      get { return new string[] { "user_name", "user_os_name", "user_login_name", "default_folder" }; }
    }

    private IEnumerable<string> _FolderPropNames
    {
      get { return _PropNames("fdr_props.txt"); }
    }

    private IEnumerable<string> _DocumentPropNames
    {
      get { return _PropNames("doc_props.txt"); }
    }

    /// <summary>
    /// Caches the document and search property lists joined together, keyed by both file names
    /// combined. Building it also refreshes the cached entry for each file on its own.
    /// </summary>
    private IEnumerable<string> _SearchedDocumentPropNames
    {
      get
      {
        const string A = "doc_props.txt";
        const string B = "search_props.txt";
        string K = A + B;

        IEnumerable<string> ret = fStorage.SafeGet(K);
        if (ret == null)
        {
          ret = _ReadProps(A).Concat(_ReadProps(B)).ToArray();
          fStorage[K] = ret;
        }
        return ret;
      }
    }

    private IEnumerable<string> _SchemaPropNames
    {
      get { return _PropNames("schema_props.txt"); }
    }

    private IEnumerable<string> _SavedSearchPropNames
    {
      get { return _PropNames("saved_search_props.txt"); }
    }

    //
    // Query Execution
    //

    public QueryExecution QueryExecution
    {
      // Each read returns a new QueryExecution carrying the limits from the latest
      // ConnectorConfigured event.
      get
      {
        return new QueryExecution()
               {
                 CacheStrategyType = CacheStrategyType.DEFAULT_CACHE_STRATEGY,
                 MaxResultCount = fMaxResultCount,
                 MaxResultPerSource = fMaxResultPerSource
               };
      }
    }

    //
    // ICmsDataFactory
    //

    // Config

    public Dql Configure(string repo)
    {
      // Every query built after this call is bound to this repository, and queries built before
      // any call get null. Returns the same instance so calls can be chained.
      fRepository = repo;
      return this;
    }

    // Query

    public PassthroughQuery UserQuery(string userName)
    {
      // Unlike the other lists, the user property list is fixed in code. The user name is escaped
      // before it goes into the template.
      string props = string.Join(",", _UserPropNames);
      string dql = string.Format(_User,
                                  props, _Escape(userName));
      return _CreateQuery(dql);
    }

    public PassthroughQuery FolderTypeQuery
    {
      get { return _CreateQuery(_FolderType); }
    }

    public PassthroughQuery DocumentTypeQuery
    {
      get { return _CreateQuery(_DocType); }
    }

    public PassthroughQuery FormatQuery(string type)
    {
      return _CreateQuery(_DocFormat(type));
    }

    public PassthroughQuery TemplateQuery
    {
      get { return _CreateQuery(_DocTemplate); }
    }

    public PassthroughQuery TypeInfoQuery(string type)
    {
      return _CreateQuery(_TypeInfo(type));
    }

    public PassthroughQuery XmlConfigQuery
    {
      get { return _CreateQuery(_XmlConfig); }
    }

    public PassthroughQuery CabinetsQuery
    {
      get { return _CreateQuery(_Cabinets); }
    }

    public PassthroughQuery FoldersQuery(string folderId)
    {
      return _CreateQuery(_Folders(folderId));
    }

    public PassthroughQuery DocumentsQuery(string folderId)
    {
      return _CreateQuery(_Documents(folderId));
    }

    public PassthroughQuery VdmNodesQuery(string vdmId)
    {
      return _CreateQuery(_VdmNodes(vdmId));
    }

    public PassthroughQuery VdmTreeQuery(string vdmId)
    {
      return _CreateQuery(_VdmTree(vdmId));
    }

    public PassthroughQuery VdmLockQuery(string vdmId)
    {
      return _CreateQuery(_VdmLock(vdmId));
    }

    public PassthroughQuery CurrentDocumentQuery(string chronicleId)
    {
      // Wraps the single id so it goes through the chunked path, where one id always gives exactly
      // one query.
      return CurrentDocumentQuery(new string[] { chronicleId }).First();
    }

    public IEnumerable<PassthroughQuery> CurrentDocumentQuery(IEnumerable<string> chronicleIds)
    {
      // ToArray builds all queries at once, so the template files are read here rather than when
      // the caller enumerates.
      return _CurrentDocument(chronicleIds).Select(dql => _CreateQuery(dql)).ToArray();
    }

    public IEnumerable<PassthroughQuery> PreviousDocumentQuery(IEnumerable<string> objectIds)
    {
      return _FixedVersionDocument(objectIds).Select(dql => _CreateQuery(dql)).ToArray();
    }

    public CmsId QueryCurrentId(CmsId id,
                                IQueryService queryService)
    {
      PassthroughQuery query = CurrentDocumentQuery(id.ChronicleId);
      QueryExecution execution = QueryExecution;
      // Passes null as the third argument and keeps only the first returned object. When nothing
      // matches, obj is null and _CreateCmsId returns null.
      DataObject obj = queryService.Execute(query, execution, null).DataObjects.FirstOrDefault();
      return _CreateCmsId(obj);
    }

    // Cms

    public CmsId CreateCmsId(object data)
    {
      // Anything that is not a DataObject, null included, yields null.
      var dob = data as DataObject;
      if (dob != null)
      {
        return _CreateCmsId(dob);
      }
      return null;
    }

    public ICmsData CreateFolderData(object data)
    {
      var dob = data as DataObject;
      if (dob != null)
      {
        // dob is typed DataObject here, so this calls the DataObject overload rather than this
        // method again.
        return CreateFolderData(dob);
      }
      return null;
    }

    public ICmsData CreateDocumentData(object data)
    {
      var dob = data as DataObject;
      if (dob != null)
      {
        return CreateDocumentData(dob);
      }
      return null;
    }

    public ICmsUser CreateUser(string userName, DataObject data)
    {
      return new CmsUser(_CreateData(data, _UserPropNames));
    }

    public ICmsData CreateCabinetData(DataObject data)
    {
      return _CreateData(data, _FolderPropNames);
    }

    public ICmsData CreateFolderData(DataObject data)
    {
      return _CreateData(data, _FolderPropNames);
    }

    public ICmsData CreateDocumentData(DataObject data)
    {
      return _CreateData(data, _DocumentPropNames);
    }

    public ICmsData CreateSearchedDocumentData(DataObject data)
    {
      return _CreateData(data, _SearchedDocumentPropNames);
    }

    public ICmsData CreateSchemaData(DataObject data)
    {
      return _CreateData(data, _SchemaPropNames);
    }

    public ICmsData CreateSavedSearchData(DataObject data)
    {
      return _CreateData(data, _SavedSearchPropNames);
    }

    //
    // Constants
    //

    private readonly string[] PSEUDO_NAMES = new string[] { "parent", "depth" };

    //
    // Handling
    //

    private void _Handle(ConnectorConfigured e)
    {
      fMaxResultCount = e.MaxResultCount;
      fMaxResultPerSource = e.MaxResultCountPerSource;
    }

    //
    // Events
    //

    private void _Subscribe()
    {
      fPubSub.Subscribe<ConnectorConfigured>(_Handle);
    }

    //
    // Read
    //

    private string _Read(string filename)
    {
      // Combines fPath with the file name and reads the whole file. A missing file makes
      // File.ReadAllText throw.
      return File.ReadAllText(Path.Combine(fPath, filename));
    }

    private IEnumerable<string> _ReadProps(string filename)
    {
      // Splits on newline, drops entries without a value and trims the rest, which also strips the
      // carriage return left by CRLF line endings. The result replaces any list already cached for
      // this file.
      string[] ret = _Read(filename).Split('\n').Where(k => k.HasValue()).Select(k => k.Trim()).ToArray();
      fStorage[filename] = ret;
      return ret;
    }

    private IEnumerable<string> _PropNames(string filename)
    {
      // The file is read only when no list is cached for it yet.
      IEnumerable<string> ret = fStorage.SafeGet(filename);
      if (ret == null)
      {
        return _ReadProps(filename);
      }
      return ret;
    }

    private string _CreatePropsString(string filename)
    {
      // Unlike _PropNames, this always rereads the file. Query text therefore uses the current
      // file contents, and the cache is refreshed as a side effect.
      return string.Join(",", _ReadProps(filename));
    }

    private static string _Escape(string value)
    {
      // Doubles single quotes so the value can sit inside a quoted DQL literal: it's becomes
      // it''s. A null value passes through unchanged.
      return value == null ? value : value.Replace("'", "''");
    }

    private PassthroughQuery _CreateQuery(string dql)
    {
      var query = new PassthroughQuery()
                  {
                    QueryString = dql
                  };
      query.AddRepository(fRepository);

      return query;
    }

    //
    // Create
    //

    private ICmsData _CreateData(DataObject data, IEnumerable<string> propNames)
    {
      // A null DataObject gives an empty CmsData, returned before the r_lock_owner default is
      // added.
      var ret = new CmsData();
      if (data == null)
      {
        return ret;
      }

      PropertySet ps = data.Properties;
      // Only names present in the PropertySet are copied, and the pseudo names parent and depth
      // are tried after the listed ones.
      foreach (string s in propNames)
      {
        _AddData(ret, ps, s);
      }
      foreach (string s in PSEUDO_NAMES)
      {
        _AddData(ret, ps, s);
      }

      // Add empty r_lock_owner if required
      if (!ret.Has("r_lock_owner"))
      {
        // Every result built from a non-null object therefore has an r_lock_owner key, even when
        // its property list leaves it out.
        ret.Add("r_lock_owner", string.Empty);
      }
      return ret;
    }

    private static void _AddData(CmsData store, PropertySet props, string name)
    {
      Property pp = props.Get(name);
      if (pp != null)
      {
        store.Add(name, pp.GetValueAsString());
      }
    }

    private CmsId _CreateCmsId(DataObject data)
    {
      if (data == null)
      {
        return null;
      }

      // A missing property becomes an empty string through DfStrVal rather than null.
      return new CmsId(data.DfStrVal("i_chronicle_id"),
                       data.DfStrVal("r_object_id"),
                       data.DfStrVal("object_name"),
                       data.DfStrVal("i_vstamp"));
    }

    //
    // Fields
    //

    private IPubSub fPubSub;

    private string fPath;

    private string fRepository;

    private int fMaxResultCount;

    private int fMaxResultPerSource;

    /// <summary>
    /// Property-name lists keyed by file name, plus one combined key for searched documents.
    /// </summary>
    private Dictionary<string, IEnumerable<string>> fStorage = new Dictionary<string, IEnumerable<string>>();
  }

  internal static class Extensions
  {
    /// <summary>
    /// An absent property yields an empty string.
    /// </summary>
    public static string DfStrVal(this DataObject dob, string name)
    {
      Property prop = dob.Properties.Get(name);
      if (prop != null)
      {
        return prop.GetValueAsString();
      }
      return string.Empty;
    }
  }
}
