using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Taxonomy;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Query.Scheme;

namespace DalveRo.SPO.Query.Providers {
  /// <summary>
  /// The server reads of the properties provider: list fields, lookup choices and term sets.
  /// </summary>
  partial class PropertiesProvider {

    void _FetchListFields(ISession session, string webUrl, string listId, ref IEnumerable<IField> fields) {
      using (var spCtx = _CreateContext(session.CreateFor(webUrl, CmsType.Web))) {
        var list = spCtx.Web.Lists.GetById(new Guid(listId));
        fields = _FetchListFields(spCtx, list, null).ListFields.Fields;
      }
    }

    /// <summary>
    /// The list's fields and content types; with a content type id, that type and the types of its
    /// kind are set on the result as the scheme depot sets them.
    /// </summary>
    AllFields _FetchListFields(ClientContext spCtx, List list, string ctId) {
      spCtx.Load(list, l => l.Id, l => l.Title, l => l.ParentWeb.Id, l => l.ParentWebUrl, l => l.Fields, l => l.ContentTypes);
      spCtx.Load(spCtx.Site, s => s.Url);
      spCtx.ExecuteQuery();

      var siteUrl = spCtx.Site.Url;
      var listId = new ListId(list.Title, list.Id, list.ParentWeb.Id, list.ParentWebUrl);
      var fields = new AllFields(new ListFields(siteUrl, listId, list.Fields.AsEnumerable().Select(f => Factory.Create(f)).ToArray()));
      var cts = list.ContentTypes.AsEnumerable().Select(ct => Factory.Create(ct)).ToArray();
      var ct0 = ctId == null ? null : cts.FirstOrDefault(ct => ct.Id == ctId);
      if (ct0 != null) {
        fields.ContentType = ct0;
        fields.ContentTypes = ct0.BaseType == CmsType.File ? cts.Where(ct => ct.IsFile).ToArray()
                            : ct0.BaseType == CmsType.Folder ? cts.Where(ct => ct.IsFolder || ct.IsDocSet).ToArray()
                            : cts;
      }
      return fields;
    }

    /// <summary>
    /// Every item of the source list, named by its id and shown by the lookup's field.
    /// </summary>
    void _FetchLookup(ISession session, LookupSource source, ref IEnumerable<NamedValue> items) {
      using (var spCtx = _CreateContext(session)) {
        var web = source.WebId == Guid.Empty ? spCtx.Web : spCtx.Site.OpenWebById(source.WebId);
        var spItems = web.Lists.GetById(source.ListId).GetItems(CamlQuery.CreateAllItemsQuery());
        spCtx.Load(spItems);
        spCtx.ExecuteQuery();
        items = spItems.AsEnumerable().Select(item => new NamedValue(item.Id, item[source.FieldName]?.ToString())).ToArray();
      }
    }

    /// <summary>
    /// A term set with its terms that are available for tagging, each with its own such children.
    /// </summary>
    ITaxTermSet _FetchTermSet(ClientContext ctx, Guid sspId, Guid tsId) {
      var store = TaxonomySession.GetTaxonomySession(ctx).TermStores.GetById(sspId);
      var spSet = store.GetTermSet(tsId);
      ctx.Load(store, s => s.Name);
      ctx.Load(spSet, s => s.Name, s => s.Terms);
      ctx.ExecuteQuery();

      return new TaxTermSet {
        TermStore = store.Name,
        SspId = sspId,
        TermSet = spSet.Name,
        TermSetId = tsId,
        Terms = spSet.Terms.AsEnumerable().Where(t => t.IsAvailableForTagging).Select(t => (ITaxTerm)_FetchTerm(ctx, t)).ToArray()
      };
    }
  }
}
