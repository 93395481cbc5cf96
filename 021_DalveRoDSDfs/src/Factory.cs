/*
 * Builds the objects needed to call a remote content repository's core services: repository and
 * object identities, structured queries and search expressions, property, content and relationship
 * profiles, and the service proxies themselves. The constructor installs a process-wide server
 * certificate callback, loads the folder and document property name lists from two files under the
 * DQL path, and subscribes to two bus events. ConnectorConfigured must be handled first, since it
 * sets the service location, the HTTP binding and a new service context. RepositoryConnected then
 * creates the repository identity, makes it the context's only identity and publishes
 * DfsContextInitialized. The identity and query helpers all read the repository name stored by
 * that second event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using FluentDateTime;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Content;
using Renrilio.Garredex.FS.DataModel.Core.Context;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.DataModel.Core.Schema;
using Renrilio.Garredex.FS.Runtime;
using Renrilio.Garredex.FS.Runtime.Context;
using Renrilio.Garredex.FS.Runtime.Ucf;
using Renrilio.Garredex.FS.Services.Core;
using Renrilio.Garredex.FS.Services.Core.Vdm;
using Renrilio.Garredex.FS.Services.Search;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.Kit.Models;

namespace DalveRo.DS.Dfs {
  using Common.Packages;
  using Common.Events;

  internal sealed class Factory : IFactory, IDisposable {
    private IPubSub fPubSub;
    private IXLogger fLogger;
    private string fDqlPath;
    /// <summary>
    /// Byte thresholds for the size conditions in _CreateExpression, held as strings and passed
    /// straight in as expression values; for example 1048576 is 1024 × 1024.
    /// </summary>
    private const string SIZE_100K = "102400";
    private const string SIZE_1M = "1048576";
    private const string SIZE_10M = "10485760";
    private const string SIZE_100M = "104857600";
    /// <summary>
    /// Base address for every core service proxy and for the UCF connection; set by Configure or by
    /// a ConnectorConfigured event.
    /// </summary>
    private string fLocation = string.Empty;
    /// <summary>
    /// Name of a StoreName member, matched without regard to case; while empty, accepted server
    /// certificates are not stored.
    /// </summary>
    private string fCertificateStore = string.Empty;
    /// <summary>
    /// Null until RepositoryConnected is handled. RepositoryName and _RepoName fall back to an
    /// empty string, but CreateStructuredQuery and CreateRepositoryScopes read it without a check,
    /// so they need a connected repository.
    /// </summary>
    private RepositoryIdentity fRepoId;
    /// <summary>
    /// Null until ConnectorConfigured is handled; Configure and the RepositoryConnected handler
    /// both add identities to it.
    /// </summary>
    private IServiceContext fContext;

    public Factory(IPubSub pubsub, IXLogger logger, string dqlPath) {
      fPubSub = pubsub;
      fLogger = logger;
      fDqlPath = dqlPath;
      
      // Initialization runs before subscribing, so the property lists and the certificate callback
      // exist before any event arrives; a missing property file makes File.ReadAllText throw out
      // of the constructor.
      _Initialize();
      _Subscribe();
    }

    public void Dispose() {
      // After Dispose the factory holds no bus, logger or context, so it can neither handle events
      // nor build services.
      if(fPubSub != null) {
        fPubSub.Purge();
      }
      fPubSub = null;
      fLogger = null;
      fContext = null;
    }

    /// <summary>
    /// Null data leaves the factory unchanged. Otherwise the location is replaced and the identity
    /// is added to the existing context, which must already exist; fRepoId is not updated, so
    /// RepositoryName keeps its earlier value.
    /// </summary>
    public IFactory Configure(dynamic data) {
      if(data != null) {
        fLocation = data.Location;
        var repoId = _CreateRepoId(data);
        if(repoId != null) {
          fContext.AddIdentity(repoId);
        }
      }
      return this;
    }
    public string RepositoryName {
      get {
        return fRepoId?.RepositoryName ?? string.Empty;
      }
    }
    
    /// <summary>
    /// Unlike the service properties below, this one uses the caller's location instead of
    /// fLocation.
    /// </summary>
    public IRepositoryInquiryService RepositoryService(string location) {
      return ServiceFactory.Instance.GetRemoteService<IRepositoryInquiryService>(fContext, "core", location);
    }

    /// <summary>
    /// Each read creates a new remote proxy through _CreateCoreService, bound to the current
    /// context and location.
    /// </summary>
    public IObjectService ObjectService {
      get {
        return _CreateCoreService<IObjectService>();
      }
    }
    public IVersionControlService VersionControlService {
      get {
        return _CreateCoreService<IVersionControlService>();
      }
    }
    public IVirtualDocumentService VirtualDocumentService {
      get {
        return _CreateCoreService<IVirtualDocumentService>();
      }
    }
    public IQueryService QueryService {
      get {
        return _CreateCoreService<IQueryService>();
      }
    }
    public IQueryStoreService QueryStoreService {
      get {
        return _CreateCoreService<IQueryStoreService>();
      }
    }
    public ISearchService SearchService {
      get {
        return _CreateCoreService<ISearchService>();
      }
    }
    public ISchemaService SchemaService {
      get {
        return _CreateCoreService<ISchemaService>();
      }
    }
    /// <summary>
    /// A new list is built on every read, so a caller that changes it does not affect later reads.
    /// </summary>
    public List<string> IdPropNames {
      get {
        return new List<string> {
          "i_chronicle_id", "r_object_id", "object_name", "i_vstamp"
        };
      }
    }
    /// <summary>
    /// Filled once in the constructor from the property files; the private setters keep callers
    /// from replacing the lists.
    /// </summary>
    public List<string> FolderPropNames { get; private set; }
    public List<string> DocumentPropNames { get; private set; }
    /// <summary>
    /// An identity carrying only the repository name, which is an empty string before a repository
    /// is connected.
    /// </summary>
    public ObjectIdentity CreateId() {
      return new ObjectIdentity(_RepoName);
    }
    public ObjectIdentity CreateId(string oid) {
      return new ObjectIdentity(new ObjectId(oid), _RepoName);
    }
    public ObjectIdentity CreateIdFromPath(string path) {
      return new ObjectIdentity(new ObjectPath(path), _RepoName);
    }
    /// <summary>
    /// Only the CmsId's ObjectId is used; the identity is built by the same path as
    /// CreateIdSetFromId.
    /// </summary>
    public ObjectIdentitySet CreateIdSet(CmsId cmsId) {
      return CreateIdSetFromId(cmsId.ObjectId);
    }
    public ObjectIdentitySet CreateIdSetFromId(string oid) {
      return new ObjectIdentitySet(new ObjectIdentity(new ObjectId(oid), _RepoName));
    }
    public ObjectIdentitySet CreateIdSet(string path) {
      var objPath = new ObjectPath(path);
      return new ObjectIdentitySet(new ObjectIdentity(objPath, _RepoName));
    }
    /// <summary>
    /// An empty sequence gives an empty identity set.
    /// </summary>
    public ObjectIdentitySet CreateIdSet(IEnumerable<CmsId> cmsIds) {
      var idSet = new ObjectIdentitySet();
      cmsIds.ForEach(cmsId => {
        idSet.AddIdentity(new ObjectIdentity(new ObjectId(cmsId.ObjectId), _RepoName));
      });
      return idSet;
    }
    public ObjectIdentitySet CreateIdSet(IEnumerable<string> oIds) {
      var idSet = new ObjectIdentitySet();
      oIds.ForEach(oId => {
        idSet.AddIdentity(new ObjectIdentity(new ObjectId(oId), _RepoName));
      });
      return idSet;
    }
    /// <summary>
    /// Both inclusion flags are false, and the query is limited to the connected repository by
    /// name.
    /// </summary>
    public StructuredQuery CreateStructuredQuery() {
      var query = new StructuredQuery {
        IsIncludeHidden = false,
        IsIncludeAllVersions = false
      };
      query.AddRepository(fRepoId.RepositoryName);
      return query;
    }
    /// <summary>
    /// Returns null, not an empty sequence, when there is no where text. Each token from
    /// Tokenize(',') becomes one scope that descends into subfolders; because Select is deferred,
    /// fRepoId is read when the result is enumerated.
    /// </summary>
    public IEnumerable<RepositoryScope> CreateRepositoryScopes(string where) {
      if(!where.HasValue()) {
        return null;
      }
      return where.Tokenize(',').Select(
        location => new RepositoryScope {
          IsDescend = true, IsExcluded = false,
          RepositoryName = fRepoId.RepositoryName, 
          LocationPath = location
        }
      );
    }

    public ExpressionSet CreateFullTextExprSet(string text) {
      var set = new ExpressionSet();
      set.AddExpression(new FullTextExpression(text));
      return set;
    }
    public ExpressionSet CreateObjectNameExprSet(string text) {
      var set = new ExpressionSet();
      var expr = new PropertyExpression("object_name", Condition.CONTAINS, text);
      set.AddExpression(expr);
      return set;
    }
    /// <summary>
    /// Conditions are grouped at each one whose And flag is false. For example A(And), B(not And),
    /// C(And) gives groups [A] and [B, C], which are combined as (A) OR (B AND C). If the first
    /// condition is not And, the initial group stays empty and is still added to the OR set.
    /// </summary>
    public ExpressionSet CreateSearchExprSet(string text, IEnumerable<ConditionPackage> conditions) {
      var sets = new List<ExpressionSet>();
      var set = new ExpressionSet();
      sets.Add(set);
      foreach(var condition in conditions) {
        if(!condition.And) {
          set = new ExpressionSet();
          sets.Add(set);
        }
        var expr = _CreateExpression(condition);
        set.AddExpression(expr);
      }
      // Groups are joined with OR; within a group, conditions keep the set's default operator.
      var propsSet = new ExpressionSet(ExpressionSetOperator.OR);
      sets.ForEach(exprSet => {
        propsSet.AddExpression(exprSet);
      });
      // The full-text term is added only when text has a value; the property groups are always
      // ANDed in.
      var set0 = new ExpressionSet(ExpressionSetOperator.AND);
      if(text.HasValue()) {
        set0.AddExpression(new FullTextExpression(text));
      }
      set0.AddExpression(propsSet);
      return set0;
    }

    /// <summary>
    /// Every profile property returns a new instance, so callers may change it without affecting
    /// other calls.
    /// </summary>
    public PropertyProfile PropertyAllProfile {
      get {
        return new PropertyProfile {
          FilterMode = PropertyFilterMode.ALL,
        };
      }
    }
    public PropertyProfile PropertyIdProfile {
      get {
        return new PropertyProfile {
          FilterMode = PropertyFilterMode.SPECIFIED_BY_INCLUDE,
          IncludeProperties = IdPropNames
        };
      }
    }
    /// <summary>
    /// Limits returned properties to the document list from doc_props.txt; the folder list is not
    /// used here.
    /// </summary>
    public PropertyProfile PropertyProfile {
      get {
        return new PropertyProfile {
          FilterMode = PropertyFilterMode.SPECIFIED_BY_INCLUDE,
          IncludeProperties = DocumentPropNames
        };
      }
    }
    /// <summary>
    /// Any format and the primary rendition, with the page filter set to NONE.
    /// </summary>
    public ContentProfile ContentProfile {
      get {
        return new ContentProfile(Renrilio.Garredex.FS.DataModel.Core.Profiles.FormatFilter.ANY,
          null,
          Renrilio.Garredex.FS.DataModel.Core.Profiles.PageFilter.NONE,
          0,
          Renrilio.Garredex.FS.DataModel.Core.Profiles.PageModifierFilter.ALL,
          null) {
          RenditionOption = RenditionOption.INCLUDE_PRIMARY
        };
      }
    }
    /// <summary>
    /// Follows the virtual_document relationship to child objects at unlimited depth and returns
    /// whole objects.
    /// </summary>
    public RelationshipProfile RelationshipProfile {
      get {
        return new RelationshipProfile {
          ResultDataMode = Renrilio.Garredex.FS.DataModel.Core.Profiles.ResultDataMode.OBJECT,
          TargetRoleFilter = Renrilio.Garredex.FS.DataModel.Core.Profiles.TargetRoleFilter.ANY,
          TargetRole = "child",
          NameFilter = Renrilio.Garredex.FS.DataModel.Core.Profiles.RelationshipNameFilter.SPECIFIED,
          RelationName = "virtual_document",
          DepthFilter = Renrilio.Garredex.FS.DataModel.Core.Profiles.DepthFilter.UNLIMITED
        };
      }
    }
    public PropertySet CreatePropertySet(IEnumerable<KeyObject> kos) {
      var ps = new PropertySet();
      kos.ForEach(ko => {
        ps.Set<object>(ko.Key, ko.Value);
      });
      return ps;
    }

    /// <summary>
    /// Maps a condition name to the library enum; unknown names give NONE. IS_TRUE and IS_FALSE
    /// also give NONE here, but _CreateExpression handles them before calling this.
    /// </summary>
    private Condition _CreateDfsCondition(string condi) {
      switch(condi) {
        case "EQUAL": return Condition.EQUAL;
        case "NOT_EQUAL": return Condition.NOT_EQUAL;
        case "GREATER_THAN": return Condition.GREATER_THAN;
        case "LESS_THAN": return Condition.LESS_THAN;
        case "GREATER_EQUAL": return Condition.GREATER_EQUAL;
        case "LESS_EQUAL": return Condition.LESS_EQUAL;
        case "BEGINS_WITH": return Condition.BEGINS_WITH;
        case "CONTAINS": return Condition.CONTAINS;
        case "DOES_NOT_CONTAIN": return Condition.DOES_NOT_CONTAIN;
        case "ENDS_WITH": return Condition.ENDS_WITH;
        case "IN": return Condition.IN;
        case "NOT_IN": return Condition.NOT_IN;
        case "BETWEEN": return Condition.BETWEEN;
        case "IS_NULL": return Condition.IS_NULL;
        case "IS_NOT_NULL": return Condition.IS_NOT_NULL;
        case "IS_TRUE": return Condition.NONE;
        case "IS_FALSE": return Condition.NONE;
      }
      return Condition.NONE;
    }
    /// <summary>
    /// Matching is case-sensitive on the package's Condition string; the named shortcuts below are
    /// checked before the generic mapping.
    /// </summary>
    private Expression _CreateExpression(ConditionPackage pkg) {
      var name = pkg.Property.Name;
      var condi = pkg.Condition;
      var s = string.Empty;
      var s2 = string.Empty;
      switch(condi) {
        case "IS_TRUE":
          return new PropertyExpression(name, Condition.EQUAL, "TRUE") {
            DataType = DataType.BOOLEAN
          };
        case "IS_FALSE":
          return new PropertyExpression(name, Condition.EQUAL, "FALSE") {
            DataType = DataType.BOOLEAN
          };
        case "BETWEEN":
          var rangeVal = new RangeValue(pkg.Value, pkg.Value2);
          return new PropertyExpression(name, Condition.BETWEEN, rangeVal);
        // Date ranges run from N days ago to today. ToShortDateString formats both ends, so the
        // text follows the current culture.
        case "YESTERDAY":
          s = 1.Days().Ago().ToShortDateString();
          s2 = System.DateTime.Now.ToShortDateString();
          var dayRange = new RangeValue(s, s2);
          return new PropertyExpression(name, Condition.BETWEEN, dayRange);
        case "WITHIN_WEEK":
          s = 7.Days().Ago().ToShortDateString();
          s2 = System.DateTime.Now.ToShortDateString();
          var weekRange = new RangeValue(s, s2);
          return new PropertyExpression(name, Condition.BETWEEN, weekRange);
        // WITHIN_MONTH uses a fixed 31 days, not a calendar month.
        case "WITHIN_MONTH":
          s = 31.Days().Ago().ToShortDateString();
          s2 = System.DateTime.Now.ToShortDateString();
          var monthRange = new RangeValue(s, s2);
          return new PropertyExpression(name, Condition.BETWEEN, monthRange);
        // The LE_ and GE_ cases use strict LESS_THAN and GREATER_THAN, so a size of exactly
        // 10485760 matches neither LE_10MB nor GE_10MB.
        case "LE_100KB":
          return new PropertyExpression(name, Condition.LESS_THAN, SIZE_100K);
        case "LE_1MB":
          return new PropertyExpression(name, Condition.LESS_THAN, SIZE_1M);
        case "LE_10MB":
          return new PropertyExpression(name, Condition.LESS_THAN, SIZE_10M);
        case "GE_10MB":
          return new PropertyExpression(name, Condition.GREATER_THAN, SIZE_10M);
        case "GE_100MB":
          return new PropertyExpression(name, Condition.GREATER_THAN, SIZE_100M);
      }
      var cond = _CreateDfsCondition(condi);
      // Null checks take no value. Every other condition, including an unrecognized one mapped to
      // NONE, is sent with pkg.Value.
      if(cond == Condition.IS_NULL || cond == Condition.IS_NOT_NULL) {
        return new PropertyExpression(pkg.Property.Name, cond);
      }
      return new PropertyExpression(pkg.Property.Name, cond, pkg.Value);
    }

    /// <summary>
    /// Every core service uses the "core" module at fLocation, so the location must be set before a
    /// service is requested.
    /// </summary>
    private TService _CreateCoreService<TService>() {
      return ServiceFactory.Instance.GetRemoteService<TService>(fContext, "core", fLocation);
    }
    /// <summary>
    /// The location is set, then the binding, which also stores the certificate store name. A fresh
    /// context then replaces any earlier one, dropping identities added by Configure.
    /// </summary>
    void _Handle(ConnectorConfigured e) {
      fLocation = e.DocbaseLocation;
      _InitializeBinding(e);
      _InitializeServiceContext();
    }
    /// <summary>
    /// SetIdentities after AddIdentity leaves this repository as the context's only identity before
    /// the context is published to subscribers.
    /// </summary>
    void _Handle(RepositoryConnected e) {
      fRepoId = _CreateRepoId(e);
      fContext.AddIdentity(fRepoId);
      fContext.SetIdentities(new List<Identity> { fRepoId  });
      fPubSub.Publish(new DfsContextInitialized(fContext));
    }

    string _RepoName {
      get {
        return fRepoId?.RepositoryName ?? string.Empty;
      }
    }

    /// <summary>
    /// The callback is process-wide. Any SSL policy error rejects the server; otherwise the
    /// certificate is copied into the configured store before being accepted.
    /// </summary>
    void _Initialize() {
      ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
        (sender, certificate, chain, sslPolicyErrors) => {
          if(sslPolicyErrors != SslPolicyErrors.None) {
            return false;
          }
          _AddCertificate(certificate);
          return true;
        }
      );
      // Both files are read relative to fDqlPath, with one property name per line.
      FolderPropNames = _ReadProps("fdr_props.txt");
      DocumentPropNames = _ReadProps("doc_props.txt");
    }
    void _InitializeBinding(ConnectorConfigured data) {
      fCertificateStore = data.CertificateStore;
      // Timeout is read as minutes: TimeSpan(0, 5, 0) gives five minutes for opening, closing,
      // sending and receiving.
      var binding = new BasicHttpBinding {
        Name = data.BindingName,
        MaxBufferPoolSize = data.MaxBufferPoolSize,
        MaxBufferSize = data.MaxBufferSize,
        MaxReceivedMessageSize = data.MaxReceivedMessageSize,
        OpenTimeout = new TimeSpan(0, data.Timeout,0),
        CloseTimeout = new TimeSpan(0, data.Timeout, 0),
        ReceiveTimeout = new TimeSpan(0, data.Timeout, 0),
        SendTimeout = new TimeSpan(0, data.Timeout, 0)        
      };
      // Transport mode requires HTTPS addresses, which is when the certificate callback is
      // invoked.
      binding.Security.Mode = BasicHttpSecurityMode.Transport;            
      ServiceFactory.Instance.SetBinding(binding);
    }
    /// <summary>
    /// The context requests UCF content transfer and all properties by default; it is stored only
    /// after both profiles are set.
    /// </summary>
    void _InitializeServiceContext() {
      var ctx = ContextFactory.Instance.NewContext();
      var transferProf = new ContentTransferProfile {
        TransferMode = ContentTransferMode.UCF
      };
      ctx.SetProfile(transferProf);

      var propProfile = new PropertyProfile(PropertyFilterMode.ALL);
      ctx.SetProfile(propProfile);
      fContext = ctx;
    }

    /// <summary>
    /// The store name is parsed case-insensitively, so "root" gives StoreName.Root, and the current
    /// user's store is used. Parse, open or add failures are logged and swallowed, and Close runs
    /// only if the store was created.
    /// </summary>
    void _AddCertificate(X509Certificate certificate) {
      if(string.IsNullOrEmpty(fCertificateStore)) {
        return;
      }
      X509Store store = null;
      try {
        store = new X509Store(
          (StoreName)Enum.Parse(typeof(StoreName), fCertificateStore, true),
          StoreLocation.CurrentUser
        );
        store.Open(OpenFlags.ReadWrite);
        var x509 = new X509Certificate2(certificate);
        store.Add(x509);
      } catch(Exception e) {
        fLogger.Error(e);
      } finally {
        store?.Close();
      }
    }
    /// <summary>
    /// Because data is dynamic, any object with RepoName, UserName, Password and Domain members
    /// works; a missing member throws a RuntimeBinderException at run time.
    /// </summary>
    RepositoryIdentity _CreateRepoId(dynamic data) {
      if(data != null) {
        return new RepositoryIdentity {
          RepositoryName = data.RepoName,
          UserName = data.UserName,
          Password = data.Password,
          Domain = data.Domain
        };
      }
      return null;
    }
    void _Subscribe() {
      fPubSub
        .Subscribe<ConnectorConfigured>(_Handle)
        .Subscribe<RepositoryConnected>(_Handle);
    }
    /// <summary>
    /// Fills the profile's activity info from a UCF connection at the core endpoint, copying its
    /// id, session, deployment and cookies.
    /// </summary>
    void _ConfigClientOrchestrated(ContentTransferProfile profile) {
      var ucf = new UcfConnection(new Uri(fLocation + "/core"));
      var activityInfo = new ActivityInfo(true);
      activityInfo.ActivityId = ucf.GetUcfId();
      activityInfo.SessionId = ucf.GetJsessionId();
      activityInfo.TargetDeploymentId = ucf.GetDeploymentId();
      activityInfo.AddCookies(ucf.GetCookies());
      profile.ActivityInfo = activityInfo;
    }
    /// <summary>
    /// Lines are split on '\n' and blank ones dropped; Trim then removes the carriage return left
    /// by CRLF files.
    /// </summary>
    List<string> _ReadProps(string filename) {
      return _Read(filename).Split('\n').Where(
        k => k.HasValue()
      ).Select(k => k.Trim()).ToList();
    }
    string _Read(string filename) {
      return File.ReadAllText(
        Path.Combine(fDqlPath, filename)
      );
    }
  }
}
