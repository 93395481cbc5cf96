/*
 * Coordinates the search window's pages around a central query page. Setup callbacks handed to the
 * query page open the source, query-fields and display-fields pages. Each of those pages receives
 * an `_Update` overload that writes its result back into the query page and switches back to it.
 * Pub/sub events refresh query fields and add new plans. The localized text set is created once
 * and copied onto every page before any event subscription is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.SPO.App.Search;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.View.Fields;

namespace DalveRo.SPO.App.View.Search
{
    internal sealed class SearchWindowModel : OutputWindowModel, ISearchView
    {
        private IPubSub            fPubSub = null;
        private QueryPageModel     fQueryPage = null;
        private SourcePageModel    fSourcePage = null;
        private QueryFieldsPageModel  fQueryFieldsPage = null;
        private DisplayFieldsPageModel fDisplayFieldsPage = null;
        private ResultsPageModel   fResultsPage = null;

        public SearchWindowModel(IPubSub pubsub, INls nls, QueryPageModel queryPage, SourcePageModel sourcePage, QueryFieldsPageModel queryFieldsPage, DisplayFieldsPageModel displayFieldsPage, ResultsPageModel resultsPage, OutputPageModel outputPage, ILauncher launcher)
          : base(outputPage, launcher)
        {
            fPubSub        = pubsub;
            fQueryPage     = queryPage;
            fSourcePage    = sourcePage;
            fQueryFieldsPage  = queryFieldsPage;
            fDisplayFieldsPage = displayFieldsPage;
            fResultsPage   = resultsPage;
            // `Nls` must be assigned before `_Initialize`, which copies it onto the pages and
            // reads the new-query label from it.
            Nls            = nls.Create(nameof(Search));

            _Initialize();
            _Subscribe();
        }

        protected override void PurgeCore()
        {
            // The window's own collaborators are purged before the base class purges its output
            // page and launcher.
            fPubSub?.Purge();
            fQueryPage?.Purge();
            fSourcePage?.Purge();
            fQueryFieldsPage?.Purge();
            fDisplayFieldsPage?.Purge();
            fResultsPage?.Purge();

            base.PurgeCore();
        }

        public void Initialize(IEnumerable<QueryPlan> plans, IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields)
        {
            // The list always starts with a fresh new-plan item. When plans exist, a null entry
            // follows, then one item per plan. For example, plans A and B give [New, null, A, B],
            // and no plans give just [New].
            var planItems = new List<QueryPlanItem>() { NewPlanItem };
            if (!plans.IsEmpty())
            {
                planItems.Add(null);
                planItems.AddRange(plans.Select(plan => new QueryPlanItem(plan)));
            }

            fQueryPage.Initialize(planItems, commonFields, listFields);
        }

        public void Initialize(WorkSetFetched e)
        {
            fSourcePage.Initialize(e);
        }

        public void Initialize(string listId, IEnumerable<IField> fields)
        {
            fQueryFieldsPage.Initialize(listId, fields);
            // The display-fields page gets `_Update`, so finishing there pushes its choices back
            // into the query page.
            fDisplayFieldsPage.Initialize(fields, _Update);
        }

        public void Initialize(ICmsObject source, string planName, SearchPackage pkg, bool exploring)
        {
            fQueryPage.Initialize(source, planName, pkg, exploring);
        }

        public void Initialize(Action<QueryPlan, string> save, Action search, Action cancel)
        {
            // The first three callbacks navigate to sub-pages. The save, search and cancel actions
            // pass through unchanged from the caller.
            fQueryPage.Initialize(_Select, _SetupQueryFields, _SetupDisplayFields, save, search, cancel);
        }

        public void InitializeResultsPage(Action<CmsId> select, Action cancel, SearchInput input)
        {
            fResultsPage.Initialize(select, cancel, input);
        }

        public void ShowQueryPage()
        {
            _ShowContent(fQueryPage);
        }

        public void ShowProgressPage(string msg, Action cancel)
        {
            // The progress display is the base window's message-and-cancel setup, not a page held
            // by this class.
            base.Initialize(msg, cancel);
        }

        public void ShowResultsPage(ISearchResult result)
        {
            fResultsPage.Load(result);
            _ShowContent(fResultsPage);
            DalveRo.Kit.Memory.Collect();
        }

        private void _Initialize()
        {
            // `NewQueryName` is static, so it is shared by every `QueryPlanItem`. The window
            // initialized last decides the label.
            QueryPlanItem.NewQueryName = Nls.lblNewQuery;

            fQueryPage.Nls      = Nls;
            fSourcePage.Nls     = Nls;
            fQueryFieldsPage.Nls   = Nls;
            fDisplayFieldsPage.Nls  = Nls;
            fResultsPage.Nls    = Nls;
        }

        private void _Subscribe()
        {
            fPubSub
              .Subscribe<QueryFieldsUpdated>(_Handle)
              .Subscribe<QueryPlanAdded>(_Handle);
        }

        private void _Handle(QueryFieldsUpdated e)
        {
            // An invalid update leaves the query page's fields untouched, but the query page is
            // still shown again.
            if (e.IsValid)
                _Update(e.CommonFields, e.ListFields);

            _ShowContent(fQueryPage);
        }

        private void _Handle(QueryPlanAdded e)
        {
            // A plan copied from the new-plan entry is reported against a fresh new-plan item;
            // otherwise the source plan is wrapped.
            var source = e.WasNew ? NewPlanItem : new QueryPlanItem(e.SourcePlan);
            fQueryPage.Update(new QueryPlanItem(e.Plan), source);
        }

        private void _Select(IEnumerable<ICmsObject> sources)
        {
            // `_Update` is handed over as the finish callback, so the chosen sources return to the
            // query page.
            fSourcePage.Initialize(sources, _Update);
            _ShowContent(fSourcePage);
        }

        private void _SetupQueryFields(IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields)
        {
            fQueryFieldsPage.Initialize(commonFields, listFields);
            _ShowContent(fQueryFieldsPage);
        }

        private void _SetupDisplayFields(IEnumerable<QueryField> displayFields, IEnumerable<SortableField> orderFields)
        {
            fDisplayFieldsPage.Initialize(displayFields, orderFields);
            _ShowContent(fDisplayFieldsPage);
        }

        private void _Update(IEnumerable<ICmsObject> sources)
        {
            fQueryPage.Update(sources);
            _ShowContent(fQueryPage);
        }

        private void _Update(IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields)
        {
            fQueryPage.Update(commonFields, listFields);
            _ShowContent(fQueryPage);
        }

        private void _Update(IEnumerable<FieldItem> displayFields, IEnumerable<OrderFieldItem> orderFields)
        {
            // If either list is null, the query page is not updated and only comes back into view.
            if (displayFields != null && orderFields != null)
                fQueryPage.Update(displayFields, orderFields);

            _ShowContent(fQueryPage);
        }

        /// <summary>
        /// Each read builds a new item around an empty plan, named from the localized new-query
        /// label.
        /// </summary>
        private QueryPlanItem NewPlanItem => new QueryPlanItem(new QueryPlan()) { Name = Nls.lblNewQuery };
    }
}
