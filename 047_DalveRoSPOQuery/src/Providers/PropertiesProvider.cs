/*
 * Answers pub/sub requests for list fields, item properties, lookup choices, users and term sets
 * of SharePoint objects, and keeps per-list view field choices in an XML file. Each fetch handler
 * captures its inputs in local functions and runs the remote work on a long-running task, which
 * writes its results through ref parameters into captured locals. It then continues on the main
 * thread, where a _Done method checks the task error and publishes a result message. Lookup, user
 * and term set results are kept in dictionaries; term sets are served from theirs when a request
 * sets UseCache. The field depot is loaded from the XML path in the constructor and written back
 * after each view update.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.SharePoint.Client;
using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Query.Scheme;

namespace DalveRo.SPO.Query.Providers {
  internal sealed partial class PropertiesProvider : ProviderBase {

    /// <summary>
    /// Holds known field definitions per list and content type; a server fetch happens only when it
    /// has none.
    /// </summary>
    ISchemeDepot fScheme;
    /// <summary>
    /// Read once in the constructor and overwritten on every ViewPropsDataUpdated.
    /// </summary>
    readonly string fFieldsPath;
    FieldDepot fFields;
    /// <summary>
    /// Choices keyed by field id, set by lookup and user results and passed into Factory.Create; a
    /// refetch for the same field replaces the entry.
    /// </summary>
    Dictionary<string, IEnumerable<NamedValue>> fLookups = new Dictionary<string, IEnumerable<NamedValue>>();
    /// <summary>
    /// Term sets keyed by term set id; read only when a FetchTermSet request sets UseCache.
    /// </summary>
    Dictionary<System.Guid, ITaxTermSet> fTermSets = new Dictionary<System.Guid, ITaxTermSet>();
    /// <summary>
    /// Cleared and refilled by the user background work, then read by Factory.Create when
    /// properties are built.
    /// </summary>
    UserGroups fUserGroups = new UserGroups();

    public PropertiesProvider(IProviderServices services
      , ISchemeDepot scheme
      , string fieldsPath)
      : base(services) {

      fScheme = scheme;
      fFieldsPath = fieldsPath;
      // Loaded before subscribing, so every handler sees a populated depot.
      fFields = fFieldsPath.XmlToObject<FieldDepot>();
      _Subscribe();
    }

    void _Subscribe() {
      PubSub
        .Subscribe<FetchListFields>(_Handle)
        .Subscribe<FetchViewPropsData>(_Handle)
        .Subscribe<ViewPropsDataUpdated>(_Handle)
        .Subscribe<FetchProperties>(_Handle)
        .Subscribe<FetchLookupItems>(_Handle)
        .Subscribe<FetchUsers>(_Handle)
        .Subscribe<FetchTermSet>(_Handle);
    }

    /// <summary>
    /// Answered at once from the local depot, without a server round trip.
    /// </summary>
    void _Handle(FetchViewPropsData e) {
      var listFields = fFields.ListFields(e.ListId);
      PubSub.Publish(new ViewPropsDataFetched(e, fFields.CommonFields, listFields));
    }

    void _Handle(FetchListFields e) {
      // A null result means the scheme does not know the list, so the fields come from the server;
      // otherwise the reply is published at once, with null fields if the scheme entry has no
      // ListFields.
      var allFields = fScheme.FindFields(e.ListId);
      if (allFields == null) {
        var session   = e.Session;
        var webUrl    = e.WebUrl;
        var listId    = e.ListId;
        // Shared by both local functions: the background work assigns it through ref and the
        // callback reads it after the task ends.
        IEnumerable<IField> fields = null;
        void lBgWork() {
          _FetchListFields(session, webUrl, listId, ref fields);
        }
        void lCallback(Task t) {
          _DoneFetchListFields(t, e, listId, fields);
        }
        var task = ParallelHelper.StartLongTask(lBgWork);
        ParallelHelper.ContinueOnMainThread(task, lCallback);
      } else {
        PubSub.Publish(new ListFieldsFetched(e, e.ListId, allFields.ListFields?.Fields));
      }
    }

    void _Handle(ViewPropsDataUpdated e) {
      // Saving right after the update keeps the XML file in step with the in-memory depot.
      fFields.Update(e.CommonFields, e.ListId, e.ListFields);
      fFieldsPath.ObjectToXml(fFields);
    }

    void _Handle(FetchProperties e) {
      var cmsObj  = e.Object;
      var session = e.Session;
      {
        var pListId = cmsObj["ListId"];
        var pCtId   = cmsObj["ContentTypeId"];
        var ctId    = pCtId;
        var listId  = pListId;
        // May be null; the background work then resolves the fields from the item's own content
        // type.
        AllFields   fields    = fScheme.FindFields(listId, ctId);
        Dictionary<string, object> fieldValues = null;
        void lBgWork() {
          _FetchProperties(cmsObj, session, ref fieldValues, ref fields);
        }
        void lCallback(Task t) {
          _DoneFetchProperties(t, e, fieldValues, fields);
        }
        var task = ParallelHelper.StartLongTask(lBgWork);
        ParallelHelper.ContinueOnMainThread(task, lCallback);
      }
    }

    void _Handle(FetchLookupItems e) {
      // A request without a source gets no reply message at all.
      if (e.LookupSource == null) { return; }

      IEnumerable<NamedValue> items = null;
      void lBgWork() {
        _FetchLookup(e.Session, e.LookupSource, ref items);
      }
      void lCallback(Task t) {
        _DoneFetchLookup(t, e.Property, items, e);
      }
      var task = ParallelHelper.StartLongTask(lBgWork);
      ParallelHelper.ContinueOnMainThread(task, lCallback);
    }

    void _Handle(FetchUsers e) {
      IEnumerable<NamedValue> items = null;
      void lBgWork() {
        _FetchUsers(e.Session, e.UserSource, ref items);
      }
      void lCallback(Task t) {
        _DoneFetchUsers(t, e.Property, items, e);
      }
      var task = ParallelHelper.StartLongTask(lBgWork);
      ParallelHelper.ContinueOnMainThread(task, lCallback);
    }

    void _Handle(FetchTermSet e) {
      if (e.TermSetSource == null) { return; }

      // Parsing happens on the calling thread, so a malformed id string throws FormatException
      // here; an empty id yields a null term set without any server call.
      var tsId = new System.Guid(e.TermSetSource.TermSetId);
      if (tsId == System.Guid.Empty) {
        PubSub.Publish(new TermSetFetched(e, e.Property, null));
        return;
      }
      ITaxTermSet termset = null;
      // Without UseCache the set is fetched again and the cache entry is replaced.
      if (e.UseCache && fTermSets.TryGetValue(tsId, out termset)) {
        PubSub.Publish(new TermSetFetched(e, e.Property, termset));
        return;
      }
      void lBgWork() {
        _FetchTermSet(e.Session, e.TermSetSource, ref termset);
      }
      void lCallback(Task t) {
        _DoneFetchTermSet(t, e.Property, termset, e);
      }
      var task = ParallelHelper.StartLongTask(lBgWork);
      ParallelHelper.ContinueOnMainThread(task, lCallback);
    }

    void _DoneFetchListFields(Task t, Message src, string listId, IEnumerable<IField> fields) {
      // The message is published whether or not the task failed; on failure fields may still be
      // null and Error carries the cause.
      var error = _CheckTaskError(t);
      PubSub.Publish(new ListFieldsFetched(src, listId, fields) { Error = error });
    }

    void _FetchProperties(ICmsObject cmsObj, ISession session, ref Dictionary<string, object> fieldValues, ref AllFields fields) {
      using (var spCtx = _CreateContext(session.Create(cmsObj))) {
        // Documents go through their file and folders through their folder; both load
        // ListItemAllFields and ParentList in a single round trip, and _Collect needs ParentList.
        if (cmsObj.IsDocument) {
          var file = _CreateSPFile(cmsObj, spCtx);
          spCtx.Load(file, f => f.ListItemAllFields, f => f.ListItemAllFields.ParentList);
          spCtx.ExecuteQuery();
          _Collect(spCtx, file.ListItemAllFields, ref fieldValues, ref fields);
        } else {
          var fold = _CreateSPFolder(cmsObj, spCtx);
          spCtx.Load(fold, f => f.ListItemAllFields, f => f.ListItemAllFields.ParentList);
          spCtx.ExecuteQuery();
          _Collect(spCtx, fold.ListItemAllFields, ref fieldValues, ref fields);
        }
      }
    }

    void _Collect(Microsoft.SharePoint.Client.ClientContext spCtx, Microsoft.SharePoint.Client.ListItem listItem, ref Dictionary<string, object> fieldValues, ref AllFields fields) {
      fieldValues = (Dictionary<string, object>)listItem.FieldValues;
      if (fields == null) {
        // Runs only when the scheme had no fields; the content type id is taken from the item's
        // own values.
        Microsoft.SharePoint.Client.ContentTypeId spCt = fieldValues["ContentTypeId"] as Microsoft.SharePoint.Client.ContentTypeId;
        var ctId = spCt?.StringValue;
        fields = _FetchListFields(spCtx, listItem.ParentList, ctId);
      }
    }

    void _DoneFetchProperties(Task t, Message src, Dictionary<string, object> fieldValues, AllFields allFields) {
      var error = _CheckTaskError(t);
      // On failure both the property set and the view field names are published as null.
      if (error != null) {
        PubSub.Publish(new PropertiesFetched(src, null, null) { Error = error });
        return;
      }
      var props = Factory.Create(fieldValues, allFields, fLookups, fUserGroups);
      var vfn = _ViewFieldNames(allFields.ListId, props);
      PubSub.Publish(new PropertiesFetched(src, props, vfn) { Error = error });
    }

    /// <summary>
    /// The result comes only from the depot's target names for the list, so allProps does not
    /// change it.
    /// </summary>
    IEnumerable<string> _ViewFieldNames(string listId, IPropertySet allProps) {
      return fFields.TargetInternalNames(listId);
    }

    void _DoneFetchLookup(Task t, IProperty property, IEnumerable<NamedValue> items, Message src) {
      var error = _CheckTaskError(t);
      if (error == null) {
        // On success the choices are cached and set on the property; on failure they are only
        // logged and no message is published.
        fLookups[property.Field.Id] = items;
        property.Choices = items;
        PubSub.Publish(new LookupItemsFetched(src, property, items));
      } else {
        Logger.Error(error);
      }
    }

    void _FetchUsers(ISession session, UserSource userSource, ref IEnumerable<NamedValue>items) {
      using (var spCtx = _CreateContext(session)) {
        var web = spCtx.Web;
        var list = new List<NamedValue>();
        // Visible groups and users load together in one ExecuteQuery and replace the whole store;
        // with UserOrGroup the groups are listed ahead of the users.
        if (userSource.AllUser) {
          var groups  = spCtx.LoadQuery(web.SiteGroups.Where(gp => !gp.IsHiddenInUI).Include(gp => gp.Id, gp => gp.Title));
          var users   = spCtx.LoadQuery(web.SiteUsers.Where(u => !u.IsHiddenInUI).Include(u => u.Id, u => u.Title, u => u.Email));
          spCtx.ExecuteQuery();
          fUserGroups.ClearGroups();
          fUserGroups.ClearUsers();
          foreach (var gp in groups) {
            fUserGroups.AddGroup(gp.Id, gp.Title);
          }
          foreach (var u in users) {
            fUserGroups.AddUser(u.Id, u.Title, u.Email);
          }
          if (userSource.UserOrGroup) {
            list.AddRange(fUserGroups.Groups);
          }
          list.AddRange(fUserGroups.Users);
        } else {
          // Scope is used as a group id: one round trip finds the group and a second loads its
          // visible users; if no group matches, the list stays empty.
          var gid = userSource.Scope;
          var adgs    = spCtx.LoadQuery(web.SiteGroups.Where(gp => gp.Id == gid).Include(gp => gp.Id, gp => gp.Title));
          spCtx.ExecuteQuery();
          var group   = adgs.FirstOrDefault();
          if (group != null) {
            var adas  = spCtx.LoadQuery(group.Users.Where(u => !u.IsHiddenInUI).Include(u => u.Id, u => u.Title, u => u.Email));
            spCtx.ExecuteQuery();
            fUserGroups.ClearUserGroup(group.Id);
            foreach (var u in adas) {
              fUserGroups.AddUserPerGroup(group.Id, u.Id, u.Title, u.Email);
            }
            list.AddRange(fUserGroups.GetUsers(group.Id));
          }
        }
        // Set only after all queries succeed; if any throws, items stays null for the callback.
        items = list;
      }
    }

    void _DoneFetchUsers(Task t, IProperty property, IEnumerable<NamedValue> items, Message src) {
      var error = _CheckTaskError(t);
      if (error == null) {
        // Same handling as lookups: results share the fLookups cache keyed by field id.
        fLookups[property.Field.Id] = items;
        property.Choices = items;
        PubSub.Publish(new UsersFetched(src, property, items));
      } else {
        Logger.Error(error);
      }
    }

    void _FetchTermSet(ISession session, TermSetSource tsSource, ref ITaxTermSet termset) {
      using (var spCtx = _CreateContext(session)) {
        // Both ids are parsed from strings inside the background work, so a malformed value
        // surfaces as the task error.
        var spId  = new System.Guid(tsSource.SspId);
        var tsId  = new System.Guid(tsSource.TermSetId);
        termset = _FetchTermSet(spCtx, spId, tsId);
      }
    }

    /// <summary>
    /// Builds the tree depth first with one ExecuteQuery per term that has children; a child not
    /// available for tagging is dropped along with its whole subtree, so a term with two children,
    /// one untaggable, gets one child.
    /// </summary>
    TaxTerm _FetchTerm(Microsoft.SharePoint.Client.ClientContext ctx, Microsoft.SharePoint.Client.Taxonomy.Term spTerm) {
      var cTerm = new TaxTerm { Id = spTerm.Id, Name = spTerm.Name };
      if (spTerm.TermsCount > 0) {
        ctx.Load(spTerm, t => t.Name, t => t.Id, t => t.TermsCount, t => t.Terms, t => t.IsAvailableForTagging);
        ctx.ExecuteQuery();
        foreach (Microsoft.SharePoint.Client.Taxonomy.Term childTerm in spTerm.Terms) {
          if (childTerm.IsAvailableForTagging) {
            var cct = _FetchTerm(ctx, childTerm);
            cTerm.AddChild(cct);
          }
        }
      }
      return cTerm;
    }

    void _DoneFetchTermSet(Task t, IProperty property, ITaxTermSet termset, Message src) {
      var error = _CheckTaskError(t);
      Logger.Error(error);
      // Any non-null result is cached under its own id, and the message is published with Error
      // set either way.
      if (termset != null) {
        fTermSets[termset.TermSetId] = termset;
      }
      PubSub.Publish(new TermSetFetched(src, property, termset) { Error = error });
    }

  }
}
