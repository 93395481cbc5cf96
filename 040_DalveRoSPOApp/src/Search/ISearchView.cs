/*
 * Saga view for searching, with query, progress and results pages. Its Initialize overloads take
 * query plans with common and list fields, a fetched work set, a list id with its fields, a source
 * object with plan name and package, or save, search and cancel callbacks. Save gets a query plan
 * and a string. The results page's select callback gets a CmsId.
 */
using System;
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.WorkSet;

namespace DalveRo.SPO.App.Search {

  public interface ISearchView: ISagaView, IPurgeable {

    void Initialize(IEnumerable<QueryPlan> plans, IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields);

    void Initialize(WorkSetFetched e);

    void Initialize(string ListId, IEnumerable<IField> fields);

    /// <summary>
    /// The exploring flag is passed in with the source object, plan name and package.
    /// </summary>
    void Initialize(ICmsObject source, string planName, SearchPackage pkg, bool exploring);

    void Initialize(Action<QueryPlan, string> save, System.Action search, System.Action cancel);

    void InitializeResultsPage(Action<CmsId> select, System.Action cancel, SearchInput input);

    void ShowQueryPage();

    void ShowProgressPage(string msg, System.Action cancel);

    void ShowResultsPage(ISearchResult result);
  }
}
